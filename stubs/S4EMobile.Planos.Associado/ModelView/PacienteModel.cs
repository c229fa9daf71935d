// Stand-in for the S4EMobile framework (plan operator's own library): a patient (member) reference.
namespace S4EMobile.PlanosAssociado.ModelView
{
    public class PacienteModel
    {
        public string Nome { get; set; }
        public int Codigo { get; set; }
    }
}
