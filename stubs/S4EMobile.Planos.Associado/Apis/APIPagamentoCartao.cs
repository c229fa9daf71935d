// Stand-in for the S4EMobile framework (plan operator's own library): recurring credit card API, answered from the data file.
using System;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using S4EMobile.Core.Models;
using S4EMobile.Planos.Associado;

namespace S4EMobile.Associado.Apis
{
    public class APIPagamentoCartao
    {
        public async Task<BandeiraCartao> VerificaBandeiraCartao(string numero)
        {
            return Bandeira(ServidorPlano.Ler(), numero);
        }

        static BandeiraCartao Bandeira(DadosPlano dados, string numero)
        {
            numero = Regex.Replace(numero ?? "", "[^0-9]", "");
            var achado = dados.bandeiras
                .SelectMany(b => b.prefixos.Select(p => new { b.ds_bandeira, prefixo = p }))
                .Where(p => numero.StartsWith(p.prefixo))
                .OrderByDescending(p => p.prefixo.Length)
                .FirstOrDefault();
            return achado == null ? null : new BandeiraCartao { ds_bandeira = achado.ds_bandeira };
        }

        public async Task<string> CadastraCartaoRecorrente(string numero, string nome, string cpfTitular, string cvv, string validade)
        {
            var dados = ServidorPlano.Ler();
            var associadoId = BaseApp.usuarioLogado.codigoUsuario;
            if (!dados.planosCartaoRecorrente.Contains(associadoId))
                throw new Exception("Seu plano não permite pagamento recorrente com cartão.");
            var bandeira = Bandeira(dados, numero) ?? throw new Exception("Cartão inválido.");

            dados.cartoesRecorrentes.RemoveAll(c => c.associadoId == associadoId);
            dados.cartoesRecorrentes.Add(new CartaoRecorrente
            {
                associadoId = associadoId,
                Id = Guid.NewGuid().ToString("N"),
                cartao = new CartaoDeCredito
                {
                    Numero = Regex.Replace(numero, "[^0-9]", ""), Nome = nome, CpfTitular = cpfTitular,
                    CodigoSeguranca = cvv, Validade = validade, Bandeira = bandeira.ds_bandeira
                }
            });
            ServidorPlano.Gravar(dados);
            return "Cartão cadastrado com sucesso.";
        }

        // An empty, "NULL" or masked value keeps what is stored.
        public async Task<string> AlteraCartaoRecorrente(string numero, string nome, string cpfTitular, string cvv, string validade)
        {
            var dados = ServidorPlano.Ler();
            var registro = dados.cartoesRecorrentes.FirstOrDefault(c => c.associadoId == BaseApp.usuarioLogado.codigoUsuario)
                ?? throw new Exception("Nenhum cartão recorrente cadastrado.");
            var cartao = registro.cartao;
            if (Informado(numero))
            {
                cartao.Bandeira = (Bandeira(dados, numero) ?? throw new Exception("Cartão inválido.")).ds_bandeira;
                cartao.Numero = Regex.Replace(numero, "[^0-9]", "");
            }
            if (Informado(nome))
                cartao.Nome = nome;
            if (Informado(cpfTitular))
                cartao.CpfTitular = cpfTitular;
            if (Informado(cvv))
                cartao.CodigoSeguranca = cvv;
            if (Informado(validade))
                cartao.Validade = validade;
            ServidorPlano.Gravar(dados);
            return "Cartão alterado com sucesso.";
        }

        static bool Informado(string valor) => !string.IsNullOrEmpty(valor) && valor != "NULL" && !valor.Contains("*");

        public async Task<PagamentoCartaoCredito> RecuperarCartaoRecorrente()
        {
            var registro = ServidorPlano.Ler().cartoesRecorrentes.FirstOrDefault(c => c.associadoId == BaseApp.usuarioLogado.codigoUsuario);
            return registro == null ? null : new PagamentoCartaoCredito { Id = registro.Id, cartao = registro.cartao };
        }

        public async Task<bool> PermiteCartaoRecorrente()
        {
            return ServidorPlano.Ler().planosCartaoRecorrente.Contains(BaseApp.usuarioLogado.codigoUsuario);
        }
    }
}
