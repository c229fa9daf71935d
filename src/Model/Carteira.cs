/*
 * Plain data holder pairing a dependent's code and name with a plan name and a company's legal
 * name.
 */
namespace Associado.LanteTro.Model
{
    public class Carteira
    {
        public int CodigoDependente { get; set; }

        public string NomeDependente { get; set; }

        public string NomePlano { get; set; }

        public string RazaoSocialEmpresa { get; set; }
    }
}
