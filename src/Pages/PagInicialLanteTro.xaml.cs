/*
 * Builds the logged-in user's home page and routes each menu tap to its destination. The
 * constructor reads the view model that the XAML sets as BindingContext and fills it from the
 * shared BaseApp.usuarioLogado. It then lays out BaseApp.configuracoes.aplicacao.menu.itens as
 * image buttons in a three-column grid. Each button's click handler picks an action from the
 * item's Titulo or Comando: logout, care network search, WhatsApp contact, plan switch, virtual
 * card, dependent inclusion, invoices, or a page built by reflection from the item's type. The
 * remaining handlers open notifications, contacts, social links and banner URLs, and OnAppearing
 * refreshes the notification counter each time the page shows.
 */
using S4EMobile.Associado.Apis;
using System;
using System.Linq;
using System.Linq.Expressions;
using S4EMobile.Associado.Pages;
using S4EMobile.Planos.Associado;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using S4EMobile.Core.Controls;
using System.Xml.Linq;

namespace Associado.LanteTro.Pages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PagInicialLanteTro : ContentPage
    {
        /// <summary>
        /// Taken from BindingContext in the constructor rather than created here, so the XAML must
        /// declare an InicialViewModel as the binding context.
        /// </summary>
        public ViewModels.InicialViewModel inicialViewModel { get; set; }
        protected override void OnAppearing()
        {
            // Runs on every appearance, not only the first, so the counter also updates when the
            // user comes back from a pushed page.
            this.inicialViewModel.ContadorNotifi();
        }
        public PagInicialLanteTro()
        {
            // Must run before the BindingContext cast below, because the view model is only
            // created when the XAML loads.
            InitializeComponent();

            // An empty title here makes pages pushed on top of this one show a back button without
            // this page's title.
            NavigationPage.SetBackButtonTitle(this, "");

            this.inicialViewModel = (ViewModels.InicialViewModel)this.BindingContext;
            // The view model gets a reference back to this page, so both must stay in step for the
            // page's lifetime.
            this.inicialViewModel.pagina = this;
            this.inicialViewModel.Nome = BaseApp.usuarioLogado.nome;
            // codigoDependente is nullable and read with .Value, so the constructor throws if the
            // logged-in user has no dependent code.
            this.inicialViewModel.Codigo = BaseApp.usuarioLogado.codigoDependente.Value.ToString();
            this.inicialViewModel.ConfiguraSociais();
            this.inicialViewModel.BuscaContatos();
            this.inicialViewModel.CarregaImagens();

            int qntdColunas = 3;
            // Ceiling division of the item count by the column count, e.g. 7 items gives 7 / 3 = 2
            // full rows plus 1 because 7 % 3 = 1, so 3 rows; 6 items gives exactly 2 rows.
            int qntdLinhas = (BaseApp.configuracoes.aplicacao.menu.itens.Count / qntdColunas) + (BaseApp.configuracoes.aplicacao.menu.itens.Count % qntdColunas != 0 ? 1 : 0);

            for (int i = 1; i <= qntdColunas; i++)
            {
                // Star widths split the grid width equally among the three columns.
                grdMenu.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });
            }

            for (int i = 1; i <= qntdLinhas; i++)
            {
                // Auto height lets each row grow to fit the tallest icon and label in it.
                grdMenu.RowDefinitions.Add(new RowDefinition { Height = new GridLength(1, GridUnitType.Auto) });
            }

            int rowCalc = 0, colCalc = 0;

            var menus = BaseApp.configuracoes.aplicacao.menu.itens;

            // OrderBy is a stable sort, so items with the same Ordem keep their configured order;
            // without the flag the configured order is used as is.
            if (BaseApp.configuracoes.aplicacao.menu.ordernar)
            {
                menus = menus.OrderBy(sel => sel.Ordem).ToList();
            }

            foreach (var item in menus)
            {
                // Wraps to the next row once a row holds three items, e.g. the fourth item finds
                // colCalc at 3 and is placed at row 1, column 0.
                if (colCalc == qntdColunas)
                {
                    rowCalc = rowCalc + 1;
                    colCalc = 0;
                }

                StackLayout stackMenu = new StackLayout
                {
                    Orientation = StackOrientation.Vertical
                };

                var image = new ImageButton
                {
                    Source = item.Icone
                };

                // tamanhoIcones holds width in X and height in Y; when it is not set each icon
                // falls back to 48 by 48.
                if (BaseApp.configuracoes.aplicacao.menu.tamanhoIcones.HasValue)
                {
                    image.HeightRequest = BaseApp.configuracoes.aplicacao.menu.tamanhoIcones.Value.Y;
                    image.WidthRequest = BaseApp.configuracoes.aplicacao.menu.tamanhoIcones.Value.X;
                }
                else
                {
                    image.HeightRequest = 48;
                    image.WidthRequest = 48;
                }

                image.HorizontalOptions = LayoutOptions.Center;
                image.VerticalOptions = LayoutOptions.Center;
                image.Aspect = Aspect.AspectFill;

                var label = new Label
                {
                    Text = item.Titulo,
                    HorizontalTextAlignment = TextAlignment.Center
                };

                label.HorizontalOptions = LayoutOptions.Center;
                label.VerticalTextAlignment = TextAlignment.Center;
                label.VerticalOptions = LayoutOptions.CenterAndExpand;
                label.FontSize = Device.GetNamedSize(NamedSize.Small, label);
                label.FontAttributes = FontAttributes.Bold;
                label.TextColor = Color.White;
                image.BackgroundColor = Color.Transparent;

                // The lambda captures the loop's item, so each button dispatches on its own menu
                // entry. Checks run in order, and the first matching title or command wins.
                image.Clicked += async (sender, e) =>
                {
                    try
                    {
                        // The processing box is shown before any branch runs and hidden in the
                        // finally block, so early returns and exceptions still hide it.
                        this.inicialViewModel.ExibirCaixaProcessamento();

                        if (item.Titulo.Equals("Sair"))
                        {
                            bool answer = await DisplayAlert("", "Deseja realmente sair do aplicativo?", "Sim", "Não");

                            if (answer)
                            {
                                // The server disconnect runs first; if it throws, the outer catch
                                // shows the error and the local session stays as it was.
                                await new APIAutenticacao().desconectarUsuario();

                                // The login page type is read before the user is cleared, then
                                // instantiated as the root of a new NavigationPage that replaces
                                // the whole navigation stack.
                                Type paginaLogin = BaseApp.configuracoes.paginaLogin;

                                BaseApp.usuarioLogado = null;
                                BaseApp.LgpdAceita = false;

                                Application.Current.MainPage = new NavigationPage((Page)Activator.CreateInstance(paginaLogin));

                                // The logout event is raised only after the main page has been
                                // replaced, and only when a handler is attached.
                                BaseApp.LogoutRealizado?.Invoke(this, EventArgs.Empty);
                            }
                        }
                        else if (item.Comando == "rede_atendimento")
                        {
                            if(BaseApp.configuracoes.aplicacao.habilitarRedeAtendimentoProxima)
                            {
                                // With no stored clinic preference, a popup asks for it instead of
                                // the action sheet below. Its ModalHandler passes the chosen bool
                                // as the sender, and the method returns at once while the popup
                                // stays open.
                                if (BaseApp.configuracoes.desejoClinicas == null)
                                {
                                    var desejoClinicas = new DesejoClinicasPage();

                                    desejoClinicas.ModalHandler+= (o, args) => 
                                    {
                                        var retorno = (bool)o;

                                        Navigation.PushAsync(new PagRedeAtendimento(retorno, false, true), true);
                                    };

                                    await Rg.Plugins.Popup.Services.PopupNavigation.Instance.PushAsync(desejoClinicas, true);

                                    return;
                                }

                                // If the sheet is cancelled or dismissed, no case matches and the
                                // network page is not opened.
                                string opcao = await DisplayActionSheet("Desejo clínica:", "Cancelar", null, "Proximas a mim", "Minha cidade/município", "Outros locais");

                                bool outrosLocais = false;
                                bool cidadeMunicipio = false;

                                // Maps each choice to the two flags: nearby gives (false, false),
                                // city gives (false, true) and other places gives (true, false).
                                switch (opcao)
                                {
                                    case "Proximas a mim":
                                        outrosLocais = false;
                                        break;
                                    case "Minha cidade/município":
                                        cidadeMunicipio = true;
                                        break;
                                    case "Outros locais":
                                        outrosLocais = true;
                                        break;
                                    default:
                                        return;
                                }

                                await Navigation.PushAsync(new PagRedeAtendimento(outrosLocais, cidadeMunicipio));
                            }
                            else
                            {
                                // When nearby-network search is disabled the page always opens in
                                // other-locations mode.
                                await Navigation.PushAsync(new PagRedeAtendimento(true));
                            }
                        }
                        else if (item.Titulo.Equals("AIDÊ Atendimento Inteligente Digital"))
                        {
                            try
                            {
                                // Any failure here, including a missing contact of type 10, is
                                // caught by this inner try and shown as an error alert.
                                var contatos = await new APIContato().Contato();

                                var telefone = contatos.FirstOrDefault(obj => obj.TipoContato == 10).DescricaoContato.Trim(' ');

                                // Strips formatting so only digits and a leading plus remain, e.g.
                                // "(11) 1234-5678" becomes "1112345678".
                                telefone = telefone.Replace("(", "")
                                                   .Replace(")", "")
                                                   .Replace(".", "")
                                                   .Replace("-", "")
                                                   .Replace(" ","");

                                // Makes sure the number carries the 55 country code without a
                                // plus: "+551112345678" loses the plus, and "1112345678" becomes
                                // "551112345678".
                                if (telefone.StartsWith("+55"))
                                {
                                    telefone = telefone.Replace("+", "");
                                }
                                else if (!telefone.StartsWith("55"))
                                {
                                    telefone = "55" + telefone;
                                }

                                // The number and a fixed greeting go into a WhatsApp send link
                                // opened through the system launcher.
                                await Xamarin.Essentials.Launcher.OpenAsync($"https://api.whatsapp.com/send?phone={telefone}&text=Oi Aidê, tudo bem?");

                            }
                            catch (Exception ex)
                            {
                                await DisplayAlert("Erro : ", ex.Message, "Ok");
                            }
                        }
                        else if (item.Comando == "troca_plano")
                        {
                            // Each plan is listed as "[associadoId] planoNome", sorted by name;
                            // the same format is rebuilt below to find which plan the chosen text
                            // refers to.
                            var planoSelecionado = await DisplayActionSheet("Selecione o plano:", "Cancelar", null,
                                BaseApp.usuarioLogado.listaPlanos.OrderBy(sel => sel.planoNome).Select(sel => $"[{ sel.associadoId }] {sel.planoNome}").ToArray());

                            var usuario = BaseApp.usuarioLogado;

                            // Cancelling returns text that matches no plan, so novaOpcao is null
                            // and nothing changes; picking the current plan also skips the server
                            // call.
                            var novaOpcao = BaseApp.usuarioLogado.listaPlanos.FirstOrDefault(
                                obj => $"[{obj.associadoId}] {obj.planoNome}" == planoSelecionado);

                            if (novaOpcao != null && usuario.codigoUsuario != novaOpcao.associadoId)
                            {
                                var dependente = await new APIAutenticacao().alterarUsuario(BaseApp.usuarioLogado.tokenSessao, novaOpcao.associadoId);

                                // codigoUsuario is set on the shared logged-in user object only
                                // after the server call, so a failed call leaves the plan as it was.
                                usuario.codigoUsuario = novaOpcao.associadoId;

                                // When the server returns a dependent, its id and name become the
                                // current ones; otherwise the dependent code is reset to 0.
                                if (dependente != null)
                                {
                                    usuario.codigoDependente = dependente.id;
                                    usuario.nome = dependente.nome;
                                }
                                else
                                {
                                    usuario.codigoDependente = 0;
                                    usuario.nome = usuario.nome;
                                }

                                BaseApp.usuarioLogado = usuario;
                                // The view model's name and code are refreshed so the header shows
                                // the switched plan.
                                this.inicialViewModel.Nome = BaseApp.usuarioLogado.nome;
                                this.inicialViewModel.Codigo = BaseApp.usuarioLogado.codigoDependente.Value.ToString();

                                await DisplayAlert("Troca de Plano", "Plano alterado com sucesso!", "OK");
                            }

                        }
                        else if (item.Comando == "cartao_virtual")
                        {
                            // A holder (titular) is sent to the dependents list for
                            // choosing a card; any other value opens the card of the current
                            // dependent.
                            if (BaseApp.usuarioLogado.codigoGrauParentesco.Value == (int)S4EMobile.Associado.Models.GrauParentesco.Titular)
                            {
                                // A configured dependents page type takes priority and is built by
                                // reflection with the card-dependent action as its only argument.
                                if (BaseApp.configuracoes.paginaDependentes != null)
                                {
                                    await Navigation.PushAsync((Page)Activator.CreateInstance(BaseApp.configuracoes.paginaDependentes, AcoesDependente.CartaoDependente));
                                }
                                else
                                {
                                    await Navigation.PushAsync(new PagDependentes(AcoesDependente.CartaoDependente));
                                }
                            }
                            else
                            {
                                if (BaseApp.configuracoes.paginaCarteira != null)
                                {
                                    // Uses the menu item's own type, takes its first constructor,
                                    // converts the dependent code to that constructor's first
                                    // parameter type and passes null as the second argument.
                                    var c = item.Tipo.GetConstructors().FirstOrDefault();
                                    var parametros = new object[] { Convert.ChangeType(BaseApp.usuarioLogado.codigoDependente.Value, c.GetParameters()[0].ParameterType), null };
                                    var page = (Page)c.Invoke(parametros);
                                    await Navigation.PushAsync(page);
                                }
                                else
                                {
                                    await Navigation.PushAsync(new PagCarteira(BaseApp.usuarioLogado.codigoDependente.Value));
                                }
                            }
                        }
                        else if (item.Comando == "IncluirDependente")
                        {
                            // The inclusion link opens in the system browser; an invalid or
                            // missing link throws and is caught by the outer handler.
                            await Xamarin.Essentials.Browser.OpenAsync(new Uri(BaseApp.configuracoes.linkDeInclusao), Xamarin.Essentials.BrowserLaunchMode.SystemPreferred);
                        }
                        else if (item.Comando == "financeiro")
                        {
                            // The invoice selection menu is shown only when the user is the holder
                            // and the card option is enabled; otherwise the configured invoice
                            // page or the default one opens.
                            if (BaseApp.usuarioLogado.codigoGrauParentesco == (int)S4EMobile.Associado.Models.GrauParentesco.Titular && BaseApp.configuracoes.ConfigApp.ExibeCartao)
                            {
                                await Navigation.PushAsync(new PagFaturasSelecionaMenu(true));
                            }
                            else
                            {
                                // When a custom invoice page is configured, the page is built from
                                // the menu item's type with its parameterless constructor.
                                await Navigation.PushAsync(BaseApp.configuracoes.pagFaturas != null ? (Page)Activator.CreateInstance(item.Tipo) : new PagFaturas());
                            }
                        }
                        else
                        {
                            // Items without parameters need a public parameterless constructor on
                            // their type.
                            if (item.Parametros == null)
                            {
                                await Navigation.PushAsync((Page)Activator.CreateInstance(item.Tipo));
                            }
                            else
                            {
                                // Picks the first constructor whose parameter count equals the
                                // number of configured parameters; if none matches, c is null and
                                // the outer catch reports the error.
                                var c = item.Tipo.GetConstructors().FirstOrDefault(obj => obj.GetParameters().Count() == item.Parametros.Count());
                                var parameters = new object[item.Parametros.Count()];
                                var i = 0;

                                foreach (var miParam in c.GetParameters())
                                {
                                    // Enum parameters are parsed from the parameter's text, e.g.
                                    // "CartaoDependente"; other types go through
                                    // Convert.ChangeType, which throws if the value cannot be
                                    // converted.
                                    if (miParam.ParameterType.IsEnum)
                                    {
                                        parameters[i] = Enum.Parse(miParam.ParameterType, item.Parametros[i].ToString());
                                    }
                                    else
                                    {
                                        parameters[i] = Convert.ChangeType(item.Parametros[i], miParam.ParameterType);
                                    }

                                    i++;
                                }

                                var page = (Page)c.Invoke(parameters);

                                await Navigation.PushAsync(page);
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        // Any unhandled failure from the branches above is shown to the user
                        // instead of escaping the async void handler.
                        await DisplayAlert("Erro", ex.Message, "OK");
                    }
                    finally
                    {
                        this.inicialViewModel.OcultarCaixaProcessamento();
                    }
                };

                stackMenu.Children.Add(image);
                stackMenu.Children.Add(label);
                // Each cell holds the icon stacked over its title at the current column and row.
                this.grdMenu.Children.Add(stackMenu, colCalc, rowCalc);
                colCalc = colCalc + 1;
            }
        }

        void Handle_PositionSelected(object sender, CarouselView.FormsPlugin.Abstractions.PositionSelectedEventArgs e)
        {

        }
        void Handle_Scrolled(object sender, CarouselView.FormsPlugin.Abstractions.ScrolledEventArgs e)
        {

        }
        async void ImageButton_Clicked(object sender, EventArgs e)
        {
            await Navigation.PushAsync(new PagNotificacao());
        }
        async void TapGestureRecognizer_Tapped(object sender, EventArgs e)
        {
            await Navigation.PushAsync(new PagContatoLanteTro());
        }
        async void TapGestureImage_Tapped(object sender, EventArgs e)
        {
            // An empty or missing site setting makes the tap do nothing.
            if (!String.IsNullOrEmpty(BaseApp.configuracoes.aplicacao.site))
            {
                await Xamarin.Essentials.Browser.OpenAsync(new Uri(BaseApp.configuracoes.aplicacao.site), Xamarin.Essentials.BrowserLaunchMode.SystemPreferred);
            }
        }
        async void Facebook_TappedAsync(object sender, EventArgs e)
        {
            try
            {
                // A missing or invalid link makes the Uri constructor throw, which is shown in an
                // alert on the application's main page.
                await Xamarin.Essentials.Browser.OpenAsync(new Uri(BaseApp.configuracoes.ConfigApp.facebook), Xamarin.Essentials.BrowserLaunchMode.SystemPreferred);
            }
            catch (Exception ex)
            {
                await Xamarin.Forms.Application.Current.MainPage.DisplayAlert("Erro : ", ex.Message, "Ok");
            }
        }
        async void Linkedin_TappedAsync(object sender, EventArgs e)
        {
            try
            {
                // Same handling as the Facebook link: any failure opening the LinkedIn address
                // becomes an alert.
                await Xamarin.Essentials.Browser.OpenAsync(new Uri(BaseApp.configuracoes.ConfigApp.linkedin), Xamarin.Essentials.BrowserLaunchMode.SystemPreferred);
            }
            catch (Exception ex)
            {
                await Xamarin.Forms.Application.Current.MainPage.DisplayAlert("Erro : ", ex.Message, "Ok");
            }
        }
        async void Instagram_TappedAsync(object sender, EventArgs e)
        {
            try
            {
                // Same handling as the other social links, using the Instagram address from
                // ConfigApp.
                await Xamarin.Essentials.Browser.OpenAsync(new Uri(BaseApp.configuracoes.ConfigApp.instagram), Xamarin.Essentials.BrowserLaunchMode.SystemPreferred);
            }
            catch (Exception ex)
            {
                await Xamarin.Forms.Application.Current.MainPage.DisplayAlert("Erro : ", ex.Message, "Ok");
            }
        }
        async void Twitter_TappedAsync(object sender, EventArgs e)
        {
            try
            {
                // Same handling as the other social links, using the Twitter address from
                // ConfigApp.
                await Xamarin.Essentials.Browser.OpenAsync(new Uri(BaseApp.configuracoes.ConfigApp.twitter), Xamarin.Essentials.BrowserLaunchMode.SystemPreferred);
            }
            catch (Exception ex)
            {
                await Xamarin.Forms.Application.Current.MainPage.DisplayAlert("Erro : ", ex.Message, "Ok");
            }
        }
        async void Banner_Tapped(object sender, EventArgs e)
        {
            // Only acts when a banner is selected and it has a URL; the link opens outside the app
            // in external launch mode.
            if (this.inicialViewModel.SelectedItem != null && !String.IsNullOrEmpty(this.inicialViewModel.SelectedItem.url))
            {
                try
                {
                    await Xamarin.Essentials.Browser.OpenAsync(new Uri(this.inicialViewModel.SelectedItem.url), Xamarin.Essentials.BrowserLaunchMode.External);
                }
                catch (Exception ex)
                {
                    await DisplayAlert("Erro : ", ex.Message, "Ok");
                }
            }
        }
    }
}
