/*
 * Builds a Xamarin.Forms page that creates its own view model, gives it a back-reference to the
 * page, asks it to load card data for a dependent, then binds to it.
 */
using Associado.LanteTro.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Associado.LanteTro.Pages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PagCarteiraVirtual : ContentPage
    {
        public CarteiraVirtualViewModel carteiraVirtualViewModel { get; set; }
        public PagCarteiraVirtual(int idDependente, string cpf = "")
        {
            InitializeComponent();
            carteiraVirtualViewModel = new CarteiraVirtualViewModel();
            carteiraVirtualViewModel.pagina = this;
            // When the caller passes only the dependent id, cpf arrives here as an empty string.
            carteiraVirtualViewModel.CarregaDadosCarteira(idDependente, cpf);
            this.BindingContext = carteiraVirtualViewModel;
        }
    }
}
