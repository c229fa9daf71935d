using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using S4EMobile.Associado.ViewModels;
using S4EMobile.Planos.Associado.Helpers;
using Associado.LanteTro.Models;
using S4EMobile.Associado.ModelView;
using S4EMobile.Core;
using Associado.LanteTro.ViewModels;
using Xamarin.Forms.PlatformConfiguration.AndroidSpecific;
using S4EMobile.Core.Models;
using S4EMobile.PlanosAssociado.ModelView;

namespace Associado.LanteTro.Pages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PagCartoesUsuario : ContentPage
    {
        public PagCartoesUsuario()
        {
            InitializeComponent();
            Title = S4EMobile.Planos.Associado.Properties.AppResources.Cartoes;
            // Pan moves the whole window up when the keyboard opens, so focused inputs stay
            // visible without the layout being resized.
            this.On<Xamarin.Forms.PlatformConfiguration.Android>().SetWindowSoftInputModeAdjust(WindowSoftInputModeAdjust.Pan);
            S4EMobile.Associado.Controls.CICInputMask.apply(maskCreditcard);
        }

        #region private data

        CartoesUsuarioViewModel PgCartoesUsuario
        {
            get { return (CartoesUsuarioViewModel)BindingContext; }
        }
        DataClienteModelView _clientemodelview;
        DataClienteModelView DataCliente
        {
            get
            {
                // DataClienteModelView is created on first access and reused afterwards.
                if (_clientemodelview == null)
                    _clientemodelview = new DataClienteModelView();

                return _clientemodelview;
            }
            set { _clientemodelview = value; }
        }

        #endregion

        #region event handlers

        protected override async void OnAppearing()
        {
            base.OnAppearing();

            // Titular and Teste are refreshed on every appearance, before loading, so LoadUsuario
            // always sees the current holder.
            PgCartoesUsuario.Titular = new PacienteModel() { Nome = DataCliente.Titular.Nome, Codigo = DataCliente.Titular.Codigo };
            // A missing Teste value is treated as false.
            PgCartoesUsuario.Teste = (DataCliente.Teste.HasValue) ? DataCliente.Teste.Value : false;

            try
            {
                // Each failure type goes to its own helper; any other exception is reported with a
                // context label.
                await PgCartoesUsuario.LoadUsuario();
            }
            catch (AggregateException ag)
            {
                // The aggregate handler's result is discarded and not awaited.
                _ = App.Helper.CatchAggregateException(ag);
            }
            catch (System.Net.Http.HttpRequestException htex)
            {
                await App.Helper.CatchRequestException(htex);
            }
            catch (Exception ex)
            {
                await App.Helper.ExceptionAsync(ex, "OnAppearing PagPrincipalPage");
            }
        }

        async void OnIncluiruCartao_Tapped(System.Object sender, Xamarin.Forms.TappedEventArgs e)
        {
            App.Helper.AnalyticsTrackEvent("PagCartaoUsuario", "Click", "Incluir novo cartão");

            await PgCartoesUsuario.PageService.PushAsync(new AdicionarCartao(S4EMobile.Planos.Associado.Properties.AppResources.IncluirCartao, PgCartoesUsuario.Titular.Codigo, "pagamento"));
        }

        async void StackLayout_Tapped(System.Object sender, Xamarin.Forms.TappedEventArgs e)
        {
            App.Helper.AnalyticsTrackEvent("PagCartaoUsuario", "Click", "Alterar cartão existente");

            // The card id comes from the tap gesture's CommandParameter when one is set, otherwise
            // from the tapped StackLayout's ClassId; the sender is assumed to be a StackLayout in
            // that case.
            var text = (e.Parameter == null) ? (sender as StackLayout).ClassId : e.Parameter.ToString();
            // The popup and its view model get the same id, and the popup also receives the test
            // flag.
            await PgCartoesUsuario.PageService.PushPopupAsync(new Pages.AlterarCartaoUsuarioView(text, PgCartoesUsuario.Teste)
            {
                BindingContext = new AlterarCartaoUsuarioViewModel(text)
            });
        }

        #endregion
    }
}
