// Stand-in for the S4EMobile framework (plan operator's own library): a member of a plan.
namespace S4EMobile.Core.Models
{
    public class Dependente
    {
        public int id { get; set; }
        public int associadoId { get; set; }
        public int codigoGrauParentesco { get; set; }
        public string nome { get; set; }
        public string Nome { get; set; }
        public string cpf { get; set; }
        public string nomeMae { get; set; }
        public string NomeDaMae { get; set; }
        public string parentesco { get; set; }
        public string dataNascimento { get; set; }
        public string email { get; set; }
        public string telefone { get; set; }
        public string celular { get; set; }
        public string planoNome { get; set; }
        public string empresa { get; set; }
    }
}
