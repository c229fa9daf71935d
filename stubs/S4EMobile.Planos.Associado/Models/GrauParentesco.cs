// Stand-in for the S4EMobile framework (plan operator's own library): kinship codes of plan members.
namespace S4EMobile.Associado.Models
{
    public enum GrauParentesco
    {
        Titular = 1,
        Conjuge = 2,
        Filho = 3,
        Outro = 4
    }
}
