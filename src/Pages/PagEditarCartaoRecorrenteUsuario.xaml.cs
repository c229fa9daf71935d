/*
 * Lets the user edit a recurring credit-card payment. The constructor builds a view model from the
 * given payment, binds it to the page and hands the view model this page. When the card-number
 * field loses focus, an unmasked number of at least 13 digits is sent to the card-brand API to
 * choose a logo or flag the number invalid. Focusing a masked field clears it so a new value can
 * be typed.
 */
using Associado.LanteTro.ViewModels;
using S4EMobile.Associado.Apis;
using S4EMobile.Core.Models;
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Associado.LanteTro.Pages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PagEditarCartaoRecorrenteUsuario : ContentPage
    {
        public EditarCartaoRecorrenteUsuarioViewModel editarCartaoUsuarioViewModel { get; set; }

        public PagEditarCartaoRecorrenteUsuario(PagamentoCartaoCredito pagamentoCartao)
        {
            InitializeComponent();

            NavigationPage.SetBackButtonTitle(this, string.Empty);

            editarCartaoUsuarioViewModel = new EditarCartaoRecorrenteUsuarioViewModel(pagamentoCartao);
            this.BindingContext = editarCartaoUsuarioViewModel;
            // The view model gets a reference back to this page.
            editarCartaoUsuarioViewModel.pagina = this;
        }

        private async void EntryNumeroCartao_Unfocused(object sender, FocusEventArgs e)
        {
            try
            {
                this.editarCartaoUsuarioViewModel.ExibirCaixaProcessamento();
                // A value containing "*" is a masked card number, so the brand lookup is skipped.
                if (!this.editarCartaoUsuarioViewModel.NumeroCartaoOfuscado.Contains("*"))
                {
                    // Spaces are removed before counting, so "4111 1111 1111 1" counts as 13
                    // digits and is checked.
                    if (!string.IsNullOrEmpty(this.editarCartaoUsuarioViewModel.NumeroCartaoOfuscado) && (this.editarCartaoUsuarioViewModel.NumeroCartaoOfuscado.Replace(" ", "").Length >= 13))
                    {
                        var bandeira = await new APIPagamentoCartao().VerificaBandeiraCartao(this.editarCartaoUsuarioViewModel.NumeroCartaoOfuscado.Replace(" ", ""));
                        // With no brand found, the field turns red, the logo is cleared and the
                        // number is marked invalid.
                        if (bandeira == null)
                        {
                            this.editarCartaoUsuarioViewModel.NumeroBackGroundColor = Color.Red;
                            this.editarCartaoUsuarioViewModel.ImagemLogo = string.Empty;
                            this.editarCartaoUsuarioViewModel.NumeroInvalido = true;
                        }
                        else
                        {
                            // The logo name is the lower-cased brand plus "_logo", e.g. "ABC"
                            // gives "abc_logo".
                            this.editarCartaoUsuarioViewModel.ImagemLogo = bandeira.ds_bandeira.ToLower() + "_logo";
                            this.editarCartaoUsuarioViewModel.NumeroInvalido = false;
                        }
                    }
                    else
                        this.editarCartaoUsuarioViewModel.ImagemLogo = string.Empty;
                }
            }
            catch (Exception ex)
            {
                await DisplayAlert("", ex.Message, "Ok");
            }
            finally
            {
                // The processing box is hidden on every path, including skipped lookups and
                // errors.
                this.editarCartaoUsuarioViewModel.OcultarCaixaProcessamento();
            }
        }

        private void EntryNumeroCartao_Focused(object sender, FocusEventArgs e)
        {
            // Clears any red left by an earlier invalid number.
            this.editarCartaoUsuarioViewModel.NumeroBackGroundColor = Color.Transparent;
            // A masked number is cleared together with its logo, so the user enters a new number.
            if (this.S4EEntryNumero.Text.StartsWith("*"))
            {
                this.S4EEntryNumero.Text = string.Empty;
                this.editarCartaoUsuarioViewModel.ImagemLogo = string.Empty;
            }
        }

        private void S4EEntryCodigoSeguranca_Focused(object sender, FocusEventArgs e)
        {
            // A masked security code is cleared the same way.
            if (this.S4EEntryCodigoSeguranca.Text.StartsWith("*"))
            {
                this.S4EEntryCodigoSeguranca.Text = string.Empty;
            }
        }
    }
}
