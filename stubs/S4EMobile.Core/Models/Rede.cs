// Stand-in for the S4EMobile framework (plan operator's own library): the provider network and its filters.
using System.Collections.Generic;

namespace S4EMobile.Core.Models
{
    public class Especialidade
    {
        public int Id { get; set; }
        public string Nome { get; set; }
    }

    public class Uf
    {
        public int Id { get; set; }
        public string sigla { get; set; }
        public string Nome { get; set; }
    }

    public class Cidade
    {
        public int Id { get; set; }
        public int UfId { get; set; }
        public string Nome { get; set; }
    }

    public class Bairro
    {
        public int Id { get; set; }
        public int CidadeId { get; set; }
        public string Nome { get; set; }
    }

    public class RedeAtendimento
    {
        public int Id { get; set; }
        public int UfId { get; set; }
        public int CidadeId { get; set; }
        public int BairroId { get; set; }
        public List<int> especialidades { get; set; }
        public string filial { get; set; }
        public string endereco { get; set; }
        public string bairro { get; set; }
        public string cep { get; set; }
        public string municipio { get; set; }
        public string uf { get; set; }
        public string observacao { get; set; }
        public string tipoEstabelecimento { get; set; }
        public string segmentacaoAssistencial { get; set; }
        public string cnpj { get; set; }
        public string todasEspecialidadesDescricao { get; set; }
        public List<string> telefones { get; set; }
        public List<string> corpoClinico { get; set; }
        public List<string> produtos { get; set; }
        public double latitude { get; set; }
        public double longitude { get; set; }
        public double? mediaAvaliacaoPrestadores { get; set; }

        public string TelefonesFormatados => telefones == null ? "" : string.Join(" / ", telefones);

        public bool exibeAvaliacao => mediaAvaliacaoPrestadores.HasValue;

        public string SrcEstrela1 => Estrela(1);
        public string SrcEstrela2 => Estrela(2);
        public string SrcEstrela3 => Estrela(3);
        public string SrcEstrela4 => Estrela(4);
        public string SrcEstrela5 => Estrela(5);

        string Estrela(int n) => (mediaAvaliacaoPrestadores ?? 0) >= n - 0.5 ? "estrela_cheia" : "estrela_vazia";
    }
}
