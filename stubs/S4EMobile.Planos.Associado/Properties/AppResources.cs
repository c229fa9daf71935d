// Stand-in for the S4EMobile framework (plan operator's own library): resource strings.
namespace S4EMobile.Planos.Associado.Properties
{
    public static class AppResources
    {
        public static string Cartoes => "Cartões";
        public static string IncluirCartao => "Incluir cartão";
    }
}
