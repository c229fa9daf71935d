/*
 * Builds the app's main tabbed screen with five tabs (home, financial, AIDÊ chat, care network and
 * menu) and reacts when the user switches tabs. The constructor sets Android tab options and then
 * calls montaMenu, which may ask the user how to search for clinics before it adds the tabs.
 * OnCurrentPageChanged finds each tab by the TabIndex values that montaMenu assigns, so those
 * values must match the order in which the tabs are added.
 */
using S4EMobile.Associado.Pages;
using S4EMobile.Core;
using S4EMobile.Planos.Associado;
using System;
using Xamarin.Forms;
using Xamarin.Forms.PlatformConfiguration.AndroidSpecific;
using Xamarin.Forms.Xaml;

namespace Associado.LanteTro.Pages
{
	[XamlCompilation (XamlCompilationOptions.Compile)]
	public partial class PagPrincipal : Xamarin.Forms.TabbedPage
	{
		public PagPrincipal ()
		{
			InitializeComponent ();
            // On Android, the tab bar sits at the bottom and swiping between tabs is turned off,
            // so tabs change only by tapping.
            Xamarin.Forms.PlatformConfiguration.AndroidSpecific.TabbedPage.SetToolbarPlacement(On<Xamarin.Forms.PlatformConfiguration.Android>(), ToolbarPlacement.Bottom);
            Xamarin.Forms.PlatformConfiguration.AndroidSpecific.TabbedPage.SetIsSwipePagingEnabled(On<Xamarin.Forms.PlatformConfiguration.Android>(), false);
            // montaMenu is async void and is not awaited, so the constructor returns before the
            // tabs exist. The tabs appear only after any popup or action sheet has been shown.
            montaMenu();
        }

        protected override void OnCurrentPageChanged()
        {
            base.OnCurrentPageChanged();

            if (Device.RuntimePlatform == "Android")
            {
                // Switching to the home or menu tab on Android drops any pages pushed on it and
                // returns to its first page. The pop is not awaited.
                if(CurrentPage.TabIndex == 0 && Children[0].Navigation.NavigationStack.Count > 1)
                {
                    Children[0].Navigation.PopToRootAsync();
                }

                if (CurrentPage.TabIndex == 4 && Children[4].Navigation.NavigationStack.Count > 1)
                {
                    Children[4].Navigation.PopToRootAsync();
                }
            }

            // A stack count of 1 means the network tab shows only its root page. The cast expects
            // that root page to be a PagRedeAtendimento.
            if(CurrentPage.TabIndex == 3 && Children[3].Navigation.NavigationStack.Count == 1)
            {
                // Chama o metodo "RegistarAcesso" para registrar que a Rede de Atendimento foi acessado.
                ((PagRedeAtendimento)(Children[3].Navigation.NavigationStack[0])).RegistrarAcesso();
            }

            
        }

        public async void montaMenu()
        {            

            NavigationPage pagInicio = new NavigationPage(new Pages.PagInicialLanteTro()) { IconImageSource = "ic_home.png", Title = "Início", TabIndex = 0 };

            NavigationPage pagFinanceiro;

            // Only a Titular user, with ExibeCartao enabled, gets true passed to the invoice menu.
            if (BaseApp.usuarioLogado.codigoGrauParentesco == (int)S4EMobile.Associado.Models.GrauParentesco.Titular && BaseApp.configuracoes.ConfigApp.ExibeCartao)
            {
                pagFinanceiro = new NavigationPage(new S4EMobile.Associado.Pages.PagFaturasSelecionaMenu(true));
            }
            else
            {
                pagFinanceiro = new NavigationPage(new S4EMobile.Associado.Pages.PagFaturasSelecionaMenu(false));
            }
            pagFinanceiro.IconImageSource = "ic_financeiro.png";
            pagFinanceiro.Title = "Financeiro";
            pagFinanceiro.TabIndex = 1;

            ContentPage pagAide = new PagChatLanteTro() { IconImageSource = "ic_aide.png", Title = "AIDÊ", TabIndex = 2 };

            // Created empty so the popup handler below can later push the network page into this
            // same tab. The action-sheet path replaces it instead.
            var pagRede = new NavigationPage();

            if (BaseApp.configuracoes.aplicacao.habilitarRedeAtendimentoProxima)
            {
                if (BaseApp.configuracoes.desejoClinicas == null)
                {
                    var pagina = new S4EMobile.Associado.Pages.DesejoClinicasPage();

                    // The popup sends its choice as the sender, and the handler casts it to bool.
                    // The network tab stays empty until this handler runs.
                    pagina.ModalHandler += async (object o, EventArgs args) =>
                    {
                        bool outrosLocais = (bool)o;
                        await pagRede.PushAsync(new PagRedeAtendimento(outrosLocais, true));
                    };

                    // Awaiting only shows the popup. Building the tabs continues without waiting
                    // for the user's answer.
                    await Rg.Plugins.Popup.Services.PopupNavigation.Instance.PushAsync(pagina);


                }
                else
                {
                    // Returns the label the user picked. "Cancelar" or an unmatched value leaves
                    // both flags false, the same result as "Proximas a mim". For example, picking
                    // "Outros locais" gives outrosLocais true and exibirMinhaCidade false.
                    string metodo = await DisplayActionSheet("Desejo clínica:", "Cancelar", null, "Proximas a mim", "Minha cidade/município", "Outros locais");


                    bool outrosLocais = false;
                    bool exibirMinhaCidade = false;

                    switch (metodo)
                    {
                        case "Proximas a mim":
                            outrosLocais = false;
                            break;
                        case "Minha cidade/município":
                            exibirMinhaCidade = true;
                            break;
                        case "Outros locais":
                            outrosLocais = true;
                            break;
                    }

                    pagRede = new NavigationPage(new PagRedeAtendimento(outrosLocais, exibirMinhaCidade));
                }
            }
            else
            {
                pagRede = new NavigationPage(new PagRedeAtendimento(true));
            }

            

            pagRede.IconImageSource = "ic_redeCredenciada";
            pagRede.Title = "Rede";
            pagRede.TabIndex = 3;


            NavigationPage pagMenu = new NavigationPage(new PageMenuLanteTro()) { IconImageSource = "ic_menu.png", Title = "Menu", TabIndex = 4 };

            // The tabs are added in order 0 to 4, which must match the TabIndex values checked in
            // OnCurrentPageChanged.
            Children.Add(pagInicio);
            Children.Add(pagFinanceiro);
            Children.Add(pagAide);
            Children.Add(pagRede);
            Children.Add(pagMenu);
        }


    }
}
