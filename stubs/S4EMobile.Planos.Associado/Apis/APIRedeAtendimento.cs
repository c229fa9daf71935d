// Stand-in for the S4EMobile framework (plan operator's own library): provider network API, answered from the data file.
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using S4EMobile.Core.Models;

namespace S4EMobile.Associado.Apis
{
    public class APIRedeAtendimento
    {
        public async Task<List<Especialidade>> Especialidades()
        {
            return ServidorPlano.Ler().especialidades;
        }

        public async Task<List<Uf>> Ufs()
        {
            return ServidorPlano.Ler().ufs;
        }

        // With a specialty, only the cities that have a provider of it.
        public async Task<List<Cidade>> Cidades(int ufId, int especialidadeId)
        {
            var dados = ServidorPlano.Ler();
            return dados.cidades.Where(c => c.UfId == ufId && (especialidadeId <= 0
                || dados.rede.Any(r => r.CidadeId == c.Id && r.especialidades.Contains(especialidadeId)))).ToList();
        }

        public async Task<List<Bairro>> Bairros(int cidadeId)
        {
            return ServidorPlano.Ler().bairros.Where(b => b.CidadeId == cidadeId).ToList();
        }

        // 0 = any. Names of state, city, district and specialties are filled from their ids.
        public async Task<List<RedeAtendimento>> Pesquisar(int especialidadeId, int ufId, int cidadeId, int bairroId)
        {
            var dados = ServidorPlano.Ler();
            var lista = dados.rede.Where(r => (especialidadeId == 0 || r.especialidades.Contains(especialidadeId))
                && (ufId == 0 || r.UfId == ufId) && (cidadeId == 0 || r.CidadeId == cidadeId)
                && (bairroId == 0 || r.BairroId == bairroId)).ToList();
            foreach (var r in lista)
            {
                r.uf = dados.ufs.FirstOrDefault(u => u.Id == r.UfId)?.sigla;
                r.municipio = dados.cidades.FirstOrDefault(c => c.Id == r.CidadeId)?.Nome;
                r.bairro = dados.bairros.FirstOrDefault(b => b.Id == r.BairroId)?.Nome;
                r.todasEspecialidadesDescricao = string.Join(", ", dados.especialidades.Where(e => r.especialidades.Contains(e.Id)).Select(e => e.Nome));
            }
            return lista;
        }
    }
}
