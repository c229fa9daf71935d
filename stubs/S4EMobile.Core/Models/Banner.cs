// Stand-in for the S4EMobile framework (plan operator's own library): a home-page banner.
namespace S4EMobile.Core.Models
{
    public class Banner
    {
        public string Imagem { get; set; }
        public string url { get; set; }
    }
}
