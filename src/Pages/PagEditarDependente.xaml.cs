/*
 * Edits a dependent's email, phone and mobile. It checks them, sends the changes through the
 * authentication API, and only then copies them into the same Dependente it was given, so the
 * caller sees the update. It then shows the returned message and closes the page.
 */
using S4EMobile.Associado.Apis;
using S4EMobile.Core.Models;
using System;
using System.Text.RegularExpressions;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Associado.LanteTro.Pages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PagEditarDependente : ContentPage
    {
        Dependente dependente;

        public PagEditarDependente(Dependente dependente)
        {
            InitializeComponent();
            this.dependente = dependente;
            BindingContext = dependente;
            txtEmail.Text = dependente.email;
            txtTelefone.Text = dependente.telefone;
            txtCelular.Text = dependente.celular;
        }

        async void Salvar_Clicked(object sender, EventArgs e)
        {
            // The digit-only strings are used only for length checks; the text as typed, with
            // formatting, is what gets sent.
            string telefone = Regex.Replace(txtTelefone.Text ?? "", "[^0-9]", "");
            string celular = Regex.Replace(txtCelular.Text ?? "", "[^0-9]", "");

            if (!Regex.IsMatch(txtEmail.Text ?? "", @"^[^@\s]+@[^@\s]+\.[^@\s]+$"))
                await DisplayAlert("", "Informe um e-mail válido.", "OK");
            else if (telefone.Length != 0 && telefone.Length != 10)
                await DisplayAlert("", "Informe o telefone no formato (XX) XXXX-XXXX.", "OK");
            else if (celular.Length != 11)
                await DisplayAlert("", "Informe o celular no formato (XX) XXXXX-XXXX.", "OK");
            else
            {
                try
                {
                    IsBusy = true;
                    // Only the id and the edited fields go in a new object. The original changes
                    // after the call returns, so a failure leaves it untouched.
                    var alterado = new Dependente { id = dependente.id, email = txtEmail.Text.Trim(), telefone = txtTelefone.Text, celular = txtCelular.Text };
                    string resultado = await new APIAutenticacao().alterarDadosDependente(alterado);
                    dependente.email = alterado.email;
                    dependente.telefone = alterado.telefone;
                    dependente.celular = alterado.celular;
                    await DisplayAlert("", resultado, "OK");
                    await Navigation.PopAsync();
                }
                catch (Exception ex)
                {
                    await DisplayAlert("Erro", ex.Message, "OK");
                }
                finally
                {
                    // Runs on success or error, so the page never stays marked busy.
                    IsBusy = false;
                }
            }
        }
    }
}
