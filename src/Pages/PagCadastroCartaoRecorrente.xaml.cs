/*
 * Code-behind for a card registration page that builds its own view model, binds to it and gives
 * the view model a reference back to the page. When the card number entry loses focus, the number
 * is checked with APIPagamentoCartao to find the card brand, which sets the logo, the invalid flag
 * and a red background. Focusing the entry again clears the red.
 */
using S4EMobile.Associado.Apis;
using S4EMobile.Core.Models;
using S4EMobile.Planos.Associado.ViewModels;
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Associado.LanteTro.Pages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PagCadastroCartaoRecorrente : ContentPage
    {
        public CadastroCartaoRecorrenteViewModel cadastroCartaoRecorrenteViewModel { get; set; }
        public PagCadastroCartaoRecorrente()
        {
            InitializeComponent();
            cadastroCartaoRecorrenteViewModel = new CadastroCartaoRecorrenteViewModel();
            NavigationPage.SetBackButtonTitle(this, string.Empty);
            maskAnoMesVencimento.Mask = "XX/XX";
            this.BindingContext = cadastroCartaoRecorrenteViewModel;
            cadastroCartaoRecorrenteViewModel.pagina = this;
        }

        private async void EntryNumeroCartao_Unfocused(object sender, FocusEventArgs e)
        {
            try
            {
                cadastroCartaoRecorrenteViewModel.ExibirCaixaProcessamento();

                // Spaces are removed before counting, so "4111 1111 1111 1" counts as 13 digits
                // and is looked up. Shorter or empty input skips the lookup and only clears the
                // logo.
                if (!string.IsNullOrEmpty(cadastroCartaoRecorrenteViewModel.NumeroCartao) && cadastroCartaoRecorrenteViewModel.NumeroCartao.Replace(" ", "").Length >= 13)
                {
                    BandeiraCartao bandeiraCartao = await new APIPagamentoCartao().VerificaBandeiraCartao(cadastroCartaoRecorrenteViewModel.NumeroCartao.Replace(" ", ""));

                    if (bandeiraCartao == null)
                    {
                        // No brand found means the entry is painted red and marked invalid.
                        cadastroCartaoRecorrenteViewModel.NumeroBackGroundColor = Color.Red;
                        cadastroCartaoRecorrenteViewModel.ImagemLogo = string.Empty;
                        cadastroCartaoRecorrenteViewModel.NumeroInvalido = true;
                        return;

                    }
                    
                    // The logo name is the lower-cased brand name followed by "_logo".
                    cadastroCartaoRecorrenteViewModel.ImagemLogo = bandeiraCartao.ds_bandeira.ToLower() + "_logo";
                    cadastroCartaoRecorrenteViewModel.NumeroInvalido = false;
                    return;
                }

                cadastroCartaoRecorrenteViewModel.ImagemLogo = string.Empty;

            }
            catch (Exception ex)
            {
                await DisplayAlert("", ex.Message, "OK");
            }
            finally
            {
                // This runs on every path, including the early returns, so the processing box is
                // always hidden.
                cadastroCartaoRecorrenteViewModel.OcultarCaixaProcessamento();
            }
        }

        private void EntryNumeroCartao_Focused(object sender, FocusEventArgs e)
        {
            cadastroCartaoRecorrenteViewModel.NumeroBackGroundColor = Color.Transparent;
        }
    }
}
