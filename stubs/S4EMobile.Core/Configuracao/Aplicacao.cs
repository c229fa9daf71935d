// Stand-in for the S4EMobile framework (plan operator's own library): the application's look and texts.
namespace S4EMobile.Core.Configuracao
{
    public class Aplicacao
    {
        public string corPadrao { get; set; }
        public string descricao { get; set; }
        public string nome { get; set; }
        public string site { get; set; }
        public string siteLogin { get; set; }
        public string observacaoTrocaSenha { get; set; }
        public Menu menu { get; set; }
        public bool habilitarRedeAtendimentoProxima { get; set; }
    }
}
