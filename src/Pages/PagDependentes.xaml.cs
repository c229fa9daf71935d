/*
 * Shows a list of dependents and opens a different page for the tapped dependent, depending on the
 * action the page was created with. The constructor sets the title, then hands the page and action
 * to a new view model, asks it to load items and binds it. The selection handler pushes the page
 * that matches the action. If anything throws, it shows the message in an alert. It always clears
 * the selection afterwards, so the same row can be tapped again.
 */
using S4EMobile.Associado.Pages;
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using S4EMobile.Core.Models;
using S4EMobile.Planos.Associado.Pages;
using Associado.LanteTro.ViewModels;

namespace Associado.LanteTro.Pages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PagDependentes : ContentPage
    {
        DependentesViewModel dependentesViewModel;
        AcoesDependente acao;

        public PagDependentes(AcoesDependente acao)
        {
            InitializeComponent();

            this.acao = acao;
            // Only TOKEN and COBERTURA set a title here; other actions leave Title unchanged.
            if (acao == AcoesDependente.TOKEN)
            {
                Title = "Token de Atendimento";
            }
            else if (acao == AcoesDependente.COBERTURA)
            {
                Title = "Cobertura";
            }

            dependentesViewModel = new DependentesViewModel();
            dependentesViewModel.pagina = this;
            dependentesViewModel.Acao = acao;
            dependentesViewModel.OnCarregarItens();
            BindingContext = dependentesViewModel;
        }

        async void ListView_ItemSelected(System.Object sender, Xamarin.Forms.SelectedItemChangedEventArgs e)
        {
            // Clearing SelectedItem in the finally block raises this event again with null, and
            // this return stops that second call.
            if (e.SelectedItem == null) return;

            try
            {
                // If the item is not a Dependente, the cast throws and the message is shown in the
                // alert below.
                var selecionado = (Dependente)(e.SelectedItem);
                switch (acao)
                {
                    case AcoesDependente.CARTEIRINHA:
                        PagCarteiraVirtual pagCarteiraVirtual = new PagCarteiraVirtual(selecionado.id, selecionado.cpf);
                        await Navigation.PushAsync(pagCarteiraVirtual);
                        break;
                    case AcoesDependente.ALTERAR:
                        PagDependenteLanteTro pagDependente = new PagDependenteLanteTro(selecionado);
                        await Navigation.PushAsync(pagDependente);
                        break;
                    case AcoesDependente.TOKEN:
                        await Navigation.PushAsync(new PagTokenAtendimento(selecionado.id));
                        break;
                    case AcoesDependente.COBERTURA:
                        await Navigation.PushAsync(new PagCobertura(selecionado));
                        break;
                    case AcoesDependente.FICHACLINICA:
                        await Navigation.PushAsync(new PagFichaClinica(selecionado.id));
                        break;
                    // Actions with no case open nothing, but the selection is still cleared.
                    default:
                        break;
                }
            }
            catch (Exception ex)
            {
                await DisplayAlert("Erro", ex.Message, "OK");
            }
            finally
            {
                ((ListView)sender).SelectedItem = null;
            }
        }
    }
}
