// Stand-in for the S4EMobile framework (plan operator's own library): a notification for a member.
namespace S4EMobile.Core.Models
{
    public class Notificacao
    {
        public int id { get; set; }
        public int codigoDependente { get; set; }
        public string titulo { get; set; }
        public string texto { get; set; }
        public bool lida { get; set; }
    }
}
