// Stand-in for the S4EMobile framework (plan operator's own library): operator contacts API, answered from the data file.
using System.Collections.Generic;
using System.Threading.Tasks;
using S4EMobile.Core.Models;

namespace S4EMobile.Associado.Apis
{
    public class APIContato
    {
        public async Task<List<Contato>> Contato()
        {
            return ServidorPlano.Ler().contatos;
        }
    }
}
