// Stand-in for the S4EMobile framework (plan operator's own library): settings the plan server sends to the app.
namespace S4EMobile.Core.Models
{
    public class ConfigApp
    {
        public bool ExibeCartao { get; set; }
        public bool MascaraNomeBeneficiarioAppAssociado { get; set; }
        public bool MascaraCpfBeneficiarioAppAssociado { get; set; }
        public bool MascaraNomeMaeBeneficiarioAppAssociado { get; set; }
        public bool? ExigeAtualizacaoContatosAppAssociado { get; set; }
        public int? DiasIntervaloAtualizacaoContatos { get; set; }
        public string facebook { get; set; }
        public string instagram { get; set; }
        public string twitter { get; set; }
        public string linkedin { get; set; }
    }
}
