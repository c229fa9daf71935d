/*
 * Shows one RedeAtendimento record: the constructor builds a view model, hands it this page and
 * the record, points two toolbar items at its commands, then binds the page to it.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using S4EMobile.Core.Models;
using S4EMobile.Associado.ViewModels;
using Associado.LanteTro.ViewModels;

namespace Associado.LanteTro.Pages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class RedeAtendimentoDetalhesPage : ContentPage
    {
        RedeAtendimentoDetalhesViewModel paginaViewModel;
        public RedeAtendimentoDetalhesPage(RedeAtendimento model)
        {
            InitializeComponent();
            NavigationPage.SetBackButtonTitle(this, "");
            paginaViewModel = new RedeAtendimentoDetalhesViewModel();
            paginaViewModel.pagina = this;
            paginaViewModel.RedeAtendimento = model;
            // Depends on the XAML toolbar order: index 0 runs location viewing and index 1
            // sharing, so reordering the items swaps their actions.
            ToolbarItems[0].Command = paginaViewModel.VisualizarLocalizacao;
            ToolbarItems[1].Command = paginaViewModel.Compartilhar;

            BindingContext = paginaViewModel;
        }
    }
}
