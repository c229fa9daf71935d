// Stand-in for the S4EMobile framework (plan operator's own library): card API, answered from the data file.
using System.Threading.Tasks;

namespace S4EMobile.Associado.Apis
{
    public class APICarteira
    {
        public async Task<bool> IsResponsavel()
        {
            await Task.Yield();
            var proprio = ServidorPlano.Ler().Logado();
            return proprio.responsavel || proprio.codigoGrauParentesco == 1;
        }
    }
}
