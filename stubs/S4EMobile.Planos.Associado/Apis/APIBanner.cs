// Stand-in for the S4EMobile framework (plan operator's own library): home banners API, answered from the data file.
using System.Collections.Generic;
using System.Threading.Tasks;
using S4EMobile.Core.Models;

namespace S4EMobile.Associado.Apis
{
    public class APIBanner
    {
        public async Task<List<Banner>> Banners()
        {
            return ServidorPlano.Ler().banners;
        }
    }
}
