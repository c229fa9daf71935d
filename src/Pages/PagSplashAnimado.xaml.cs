/*
 * A splash page fades itself in over three seconds, then replaces the application's main page
 * according to whether a user is logged in and to flags in BaseApp.configuracoes. A logged-in user
 * gets a master-detail, tabbed or navigation-wrapped root page, each built by reflection from
 * configured types; anyone else gets the login page. Afterwards a contact-update popup may be
 * pushed on a background task, on first access or when the server reports an update is due.
 */
using Rg.Plugins.Popup.Pages;
using S4EMobile.Planos.Associado;
using System;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Xamarin.Forms.Xaml.Diagnostics;

namespace Associado.LanteTro.Pages
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class PagSplashAnimado : ContentPage
	{
		public PagSplashAnimado ()
		{
			InitializeComponent ();
		}

        protected override async void OnAppearing()
        {
            base.OnAppearing();

            // Navigation waits for the fade to opacity 1 over 3000 ms to finish, so the splash
            // shows for the full animation.
            _ = await Task.WhenAny(
                    this.FadeTo(1, 3000)
                 );

            inicializar();
        }

        public void inicializar()
        {
            if (BaseApp.usuarioLogado != null)
            {
                if (BaseApp.configuracoes.usarMasterPage)
                {
                    // Each configured type needs a parameterless constructor and must fit its
                    // cast, or the creation or cast throws.
                    MasterDetailPage masterPage = (MasterDetailPage)Activator.CreateInstance(BaseApp.configuracoes.paginaMaster);
                    masterPage.Detail = new NavigationPage((Page)Activator.CreateInstance(BaseApp.configuracoes.paginaInicial));
                    // Keeps the side menu closed when the root page first appears.
                    masterPage.IsPresented = false;

                    Application.Current.MainPage = masterPage;
                }
                else if (BaseApp.configuracoes.usarTabbedPage)
                    Application.Current.MainPage = (Page)Activator.CreateInstance(BaseApp.configuracoes.paginaPrincipal);
                else
                    Application.Current.MainPage = new NavigationPage((Page)Activator.CreateInstance(BaseApp.configuracoes.paginaPrincipal));

                // With AtualizacaoContatosApenasTitular true, a logged-in dependent skips the
                // popup and only the holder is asked; with it false, everyone is.
                if (BaseApp.configuracoes.ConfigApp.ExigeAtualizacaoContatosAppAssociado == true && ((!BaseApp.configuracoes.AtualizacaoContatosApenasTitular) || BaseApp.usuarioLogado.codigoGrauParentesco == (int)S4EMobile.Associado.Models.GrauParentesco.Titular))
                {
                    if (BaseApp.usuarioLogado.primeiroAcessoApp == true)
                    {
                        // Falls back to the default popup when no custom page type is configured.
                        PopupPage pagina = BaseApp.configuracoes.pagAtualizarContato != null ? (PopupPage)Activator.CreateInstance(BaseApp.configuracoes.pagAtualizarContato) : new S4EMobile.Associado.Pages.PagAtualizarContato();
                        Task.Run(async () =>
                        {
                            await Rg.Plugins.Popup.Services.PopupNavigation.Instance.PushAsync(pagina, true);
                        });
                    }
                    else if (BaseApp.configuracoes.ConfigApp.DiasIntervaloAtualizacaoContatos.HasValue && BaseApp.configuracoes.ConfigApp.DiasIntervaloAtualizacaoContatos > 0)
                    {
                        Task.Run(async () =>
                        {
                            S4EMobile.Associado.Apis.APIAutenticacao apiAutenticacao = new S4EMobile.Associado.Apis.APIAutenticacao();
                            // Short-circuiting skips the server call unless codigoDependente is
                            // positive.
                            if (BaseApp.usuarioLogado.codigoDependente != null && BaseApp.usuarioLogado.codigoDependente > 0 && await apiAutenticacao.exigeAtualizacaoContato(BaseApp.usuarioLogado.codigoDependente.Value))
                            {
                                PopupPage pagina = BaseApp.configuracoes.pagAtualizarContato != null ? (PopupPage)Activator.CreateInstance(BaseApp.configuracoes.pagAtualizarContato) : new S4EMobile.Associado.Pages.PagAtualizarContato();

                                await Rg.Plugins.Popup.Services.PopupNavigation.Instance.PushAsync(pagina, true);
                            }
                        });
                    }
                }
            }
            else
            {
                // Clears the LGPD acceptance flag before the login page is shown.
                BaseApp.LgpdAceita = false;
                Application.Current.MainPage = new NavigationPage((Page)Activator.CreateInstance(BaseApp.configuracoes.paginaLogin));
            }
        }
    }
}
