// Stand-in for the S4EMobile framework (plan operator's own library): a contact channel of the operator.
namespace S4EMobile.Core.Models
{
    public class Contato
    {
        public int TipoContato { get; set; }
        public string DescricaoContato { get; set; }
        public string Legenda { get; set; }
        public string Obs { get; set; }

        public string Icone
        {
            get
            {
                switch (TipoContato)
                {
                    case 1:
                    case 8:
                        return "fone";
                    case 10:
                    case 11:
                        return "whatsapp";
                    case 50:
                        return "email";
                    default:
                        return null;
                }
            }
        }
    }
}
