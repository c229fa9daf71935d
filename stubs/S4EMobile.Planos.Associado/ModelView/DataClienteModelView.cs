// Stand-in for the S4EMobile framework (plan operator's own library): the signed-in member as a patient model.
using S4EMobile.Planos.Associado;
using S4EMobile.PlanosAssociado.ModelView;

namespace S4EMobile.Associado.ModelView
{
    public class DataClienteModelView
    {
        public PacienteModel Titular => new PacienteModel
        {
            Nome = BaseApp.usuarioLogado?.nome,
            Codigo = BaseApp.usuarioLogado?.codigoDependente ?? 0
        };

        public bool? Teste => false;
    }
}
