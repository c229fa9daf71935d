// Stand-in for the S4EMobile framework (plan operator's own library): credit cards and their payment records.
namespace S4EMobile.Core.Models
{
    public class PagamentoCartaoCredito
    {
        public string Id { get; set; }
        public CartaoDeCredito cartao { get; set; }
    }

    public class CartaoDeCredito
    {
        public string Numero { get; set; }
        public string Nome { get; set; }
        public string Validade { get; set; }
        public string CpfTitular { get; set; }
        public string CodigoSeguranca { get; set; }
        public string Bandeira { get; set; }

        public string ImagemLogo => Bandeira == null ? null : Bandeira.ToLower() + "_logo";

        public string NumeroOfuscado
        {
            get
            {
                var numero = (Numero ?? "").Replace(" ", "");
                return "**** **** **** " + (numero.Length > 4 ? numero.Substring(numero.Length - 4) : numero);
            }
        }

        public string ExpiracaoMes => Validade != null && Validade.Length >= 2 ? Validade.Substring(0, 2) : null;

        public string ExpiracaoAno => Validade != null && Validade.Length >= 4 ? Validade.Substring(Validade.Length - 2) : null;
    }

    public class BandeiraCartao
    {
        public string ds_bandeira { get; set; }
    }
}
