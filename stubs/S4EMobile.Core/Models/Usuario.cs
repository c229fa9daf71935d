// Stand-in for the S4EMobile framework (plan operator's own library): the signed-in member.
using System.Collections.Generic;

namespace S4EMobile.Core.Models
{
    public class Usuario
    {
        public string nome { get; set; }
        public string cpf { get; set; }
        public string tokenSessao { get; set; }
        public int codigoUsuario { get; set; }
        public int? codigoDependente { get; set; }
        public int? codigoGrauParentesco { get; set; }
        public bool? primeiroAcessoApp { get; set; }
        public List<PlanoUsuario> listaPlanos { get; set; }
    }

    public class PlanoUsuario
    {
        public int associadoId { get; set; }
        public string planoNome { get; set; }
    }
}
