/*
 * Shows the forgot-password popup and, once its XAML has loaded, gives the view model a reference
 * to this page.
 */
using Associado.LanteTro.ViewModels;
using Rg.Plugins.Popup.Pages;
using Xamarin.Forms.Xaml;

namespace Associado.LanteTro.Pages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PagEsqueciMinhaSenhaLanteTro : PopupPage
    {
        public PagEsqueciMinhaSenhaLanteTro()
        {
            InitializeComponent();
            ((EsqueciMinhaSenhaLanteTroViewModel)BindingContext).pagina = this;
        }
    }
}
