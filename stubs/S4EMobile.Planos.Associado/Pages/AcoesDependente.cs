// Stand-in for the S4EMobile framework (plan operator's own library): what the members list is opened for.
namespace S4EMobile.Associado.Pages
{
    public enum AcoesDependente
    {
        Carteira,
        CartaoDependente = Carteira,
        CARTEIRINHA = Carteira,
        TokenAtendimento,
        TOKEN = TokenAtendimento,
        Cobertura,
        COBERTURA = Cobertura,
        compartilhar,
        ALTERAR = compartilhar,
        RegraCarencia,
        FICHACLINICA
    }
}
