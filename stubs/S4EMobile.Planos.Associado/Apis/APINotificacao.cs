// Stand-in for the S4EMobile framework (plan operator's own library): notifications API, answered from the data file.
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using S4EMobile.Core.Models;

namespace S4EMobile.Associado.Apis
{
    public class APINotificacao
    {
        public async Task<List<Notificacao>> Notificacoes()
        {
            var dados = ServidorPlano.Ler();
            var id = dados.Logado().id;
            return dados.notificacoes.Where(n => n.codigoDependente == id).ToList();
        }
    }
}
