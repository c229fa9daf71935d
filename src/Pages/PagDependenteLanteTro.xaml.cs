/*
 * Shows a dependent's data and opens an edit page for it, with the dependent held as the page's
 * BindingContext, either loaded for the logged-in user or passed in.
 */
using S4EMobile.Associado.Apis;
using S4EMobile.Associado.ViewModels;
using S4EMobile.Core.Models;
using S4EMobile.Planos.Associado;
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;


namespace Associado.LanteTro.Pages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PagDependenteLanteTro : ContentPage
    {
        public PagDependenteLanteTro()
        {
            InitializeComponent();
            // Not awaited, so the constructor returns before the dependent arrives.
            CarregaDependente();
        }

        public PagDependenteLanteTro(Dependente dependente)
        {
            InitializeComponent();
            BindingContext = dependente;
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            // Shows what the edit page changed in the same object.
            var dependente = BindingContext;
            // Clearing first makes the bindings re-read, since assigning the same object again
            // would not.
            BindingContext = null;
            BindingContext = dependente;
        }

        async void CarregaDependente()
        {
            try
            {
                // If codigoDependente has no value, .Value throws and the alert shows instead.
                BindingContext = await new APIAutenticacao().recuperarDependente(BaseApp.usuarioLogado.codigoDependente.Value);
            }
            catch (Exception ex)
            {
                await DisplayAlert("Erro", ex.Message, "OK");
            }
        }

        async void Alterar_Clicked(object sender, EventArgs e)
        {
            // Does nothing until a dependent has loaded.
            if (BindingContext is Dependente dependente)
                await Navigation.PushAsync(new PagEditarDependente(dependente));
        }
    }
}
