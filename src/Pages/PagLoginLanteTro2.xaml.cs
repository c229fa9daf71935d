/*
 * Handles the login form: it checks that CPF and password are filled, authenticates with a
 * digits-only CPF, and stores the result as the logged-in user before routing onward. The
 * forgot-password link opens a popup page.
 */
using Rg.Plugins.Popup.Services;
using S4EMobile.Associado.Apis;
using S4EMobile.Planos.Associado;
using System;
using System.Text.RegularExpressions;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Associado.LanteTro.Pages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PagLoginLanteTro2 : ContentPage
    {
        public PagLoginLanteTro2()
        {
            InitializeComponent();
        }

        async void Entrar_Clicked(object sender, EventArgs e)
        {
            // Input made only of whitespace counts as empty, so no request is sent.
            if (string.IsNullOrWhiteSpace(txtCpf.Text) || string.IsNullOrWhiteSpace(txtSenha.Text))
            {
                await DisplayAlert("Erro", "Preencha o CPF e a senha.", "OK");
                return;
            }

            try
            {
                IsBusy = true;
                // The regex strips every non-digit, so "123.456.789-09" is sent as "12345678909".
                // The result is stored in the app-wide usuarioLogado before routing starts.
                BaseApp.usuarioLogado = await new APIAutenticacao().autenticar(Regex.Replace(txtCpf.Text, "[^0-9]", ""), txtSenha.Text);
                // Routes to the main page the same way the splash does.
                new PagSplashAnimado().inicializar();
            }
            catch (Exception ex)
            {
                // Any failure, whether from authentication or from routing, is shown as its
                // message. IsBusy is reset in finally either way.
                await DisplayAlert("Erro", ex.Message, "OK");
            }
            finally
            {
                IsBusy = false;
            }
        }

        async void EsqueciSenha_Tapped(object sender, EventArgs e)
        {
            await PopupNavigation.Instance.PushAsync(new PagEsqueciMinhaSenhaLanteTro());
        }
    }
}
