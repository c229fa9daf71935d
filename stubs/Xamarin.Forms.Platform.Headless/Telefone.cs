// Stand-in for a Xamarin.Forms platform (the phone and its renderers): shows the screen as text and takes typed taps.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Rg.Plugins.Popup.Pages;
using Rg.Plugins.Popup.Services;
using Xamarin.Forms.Internals;

namespace Xamarin.Forms.Platform.Headless
{
    public static class Telefone
    {
        static readonly BlockingCollection<Action> fila = new BlockingCollection<Action>();
        static readonly List<(DateTime quando, TimeSpan intervalo, Func<bool> acao)> timers = new List<(DateTime, TimeSpan, Func<bool>)>();
        static readonly List<Dialogo> dialogos = new List<Dialogo>();
        static readonly object assinante = new object();
        static readonly Contexto contexto = new Contexto();
        static List<Page> visiveis = new List<Page>();
        static ConditionalWeakTable<ItemsView, Dictionary<object, (DataTemplate, View)>> linhas = new ConditionalWeakTable<ItemsView, Dictionary<object, (DataTemplate, View)>>();
        static readonly ConditionalWeakTable<Cell, object> mostradas = new ConditionalWeakTable<Cell, object>();
        static int threadPrincipal;

        class Dialogo
        {
            public string Titulo, Mensagem, Campo, Texto;
            public List<string> Botoes = new List<string>();
            public Action<int> Responder;
            public Action Cancelar;
        }

        class Contexto : SynchronizationContext
        {
            public override void Post(SendOrPostCallback d, object state) => fila.Add(() => d(state));
            public override SynchronizationContext CreateCopy() => this;
        }

        class Relogio : Ticker
        {
            // Animations disabled by the system: XF jumps every animation to its end.
            public override bool SystemEnabled => false;
            protected override void EnableTimer() { }
            protected override void DisableTimer() { }
        }

        class Info : DeviceInfo
        {
            public override Size PixelScreenSize => new Size(1080, 1920);
            public override Size ScaledScreenSize => new Size(360, 640);
            public override double ScalingFactor => 3;
        }

        class Recursos : ISystemResourcesProvider
        {
            public IResourceDictionary GetSystemResources() => new ResourceDictionary();
        }

        class Plataforma : IPlatformServices
        {
            public bool IsInvokeRequired => Environment.CurrentManagedThreadId != threadPrincipal;
            /// <summary>
            /// Every run reports Android and a light theme, so code that branches on
            /// Device.RuntimePlatform or on the theme always takes those branches, whatever the
            /// host.
            /// </summary>
            public string RuntimePlatform => Device.Android;
            public OSAppTheme RequestedTheme => OSAppTheme.Light;
            public void BeginInvokeOnMainThread(Action action) => fila.Add(action);
            public Ticker CreateTicker() => new Relogio();
            public Assembly[] GetAssemblies() => AppDomain.CurrentDomain.GetAssemblies();
            public string GetHash(string input) => GetMD5Hash(input);
            public string GetMD5Hash(string input) => Convert.ToHexString(MD5.HashData(Encoding.UTF8.GetBytes(input))).ToLowerInvariant();
            public Color GetNamedColor(string name) => Color.Default;
            /// <summary>
            /// Image downloads and isolated storage throw NotSupportedException here, so a
            /// UriImageSource never loads, where a device platform fetches the stream.
            /// </summary>
            public Task<Stream> GetStreamAsync(Uri uri, CancellationToken cancellationToken) => throw new NotSupportedException("O telefone sem tela não baixa imagens.");
            public IIsolatedStorageFile GetUserStoreForApplication() => throw new NotSupportedException("O telefone sem tela não tem armazenamento isolado.");
            /// <summary>
            /// Opening a link or quitting only prints a line, and the process and the app keep
            /// running.
            /// </summary>
            public void OpenUriAction(Uri uri) => Console.Out.WriteLine($"[aparelho] abre {uri}");
            public void QuitApplication() => Console.Out.WriteLine("[aparelho] fecha o aplicativo");
            /// <summary>
            /// Every native measure is 0 by 0, so a view that depends on its renderer's size
            /// request gets no size, unlike a device, where the native control is measured.
            /// </summary>
            public SizeRequest GetNativeSize(VisualElement view, double widthConstraint, double heightConstraint) => new SizeRequest(new Size(0, 0));

            /// <summary>
            /// Timers have no clock of their own: they fire only inside Processar, once their due
            /// time has passed, and a callback that returns true is queued again one interval
            /// later.
            /// </summary>
            public void StartTimer(TimeSpan interval, Func<bool> callback) =>
                NaPrincipal(() => timers.Add((DateTime.UtcNow + interval, interval, callback)));

            public double GetNamedSize(NamedSize size, Type targetElementType, bool useOldSizes)
            {
                switch (size)
                {
                    case NamedSize.Micro: return 10;
                    case NamedSize.Small: return 14;
                    case NamedSize.Medium: return 18;
                    case NamedSize.Large: return 22;
                    case NamedSize.Title: return 24;
                    case NamedSize.Subtitle: return 16;
                    case NamedSize.Caption: return 12;
                    case NamedSize.Header: return 96;
                    default: return 14;
                }
            }
        }

        public static void Iniciar()
        {
            threadPrincipal = Environment.CurrentManagedThreadId;
            SynchronizationContext.SetSynchronizationContext(contexto);
            Device.PlatformServices = new Plataforma();
            Device.Info = new Info();
            Device.SetIdiom(TargetIdiom.Phone);
            DependencyService.RegisterSingleton<ISystemResourcesProvider>(new Recursos());
            MessagingCenter.Unsubscribe<Page, AlertArguments>(assinante, Page.AlertSignalName);
            MessagingCenter.Unsubscribe<Page, ActionSheetArguments>(assinante, Page.ActionSheetSignalName);
            MessagingCenter.Unsubscribe<Page, PromptArguments>(assinante, Page.PromptSignalName);
            // Alerts, action sheets and prompts are not drawn natively; each is kept as a Dialogo
            // and answered by a typed tap or by back. Accept is index 0 when present, so tapping
            // the first of OK and Cancel answers true; with Accept null, only Cancel remains at
            // index 0, which answers false.
            MessagingCenter.Subscribe<Page, AlertArguments>(assinante, Page.AlertSignalName, (p, a) => NaPrincipal(() => dialogos.Add(new Dialogo
            {
                Titulo = a.Title,
                Mensagem = a.Message,
                Botoes = new[] { a.Accept, a.Cancel }.Where(b => b != null).ToList(),
                Responder = i => a.SetResult(a.Accept != null && i == 0),
                Cancelar = () => a.SetResult(false)
            })));
            MessagingCenter.Subscribe<Page, ActionSheetArguments>(assinante, Page.ActionSheetSignalName, (p, a) =>
            {
                // Buttons are listed destruction first, then the others, then cancel, with nulls
                // dropped; an index maps back to that string, so with Destruction X, Buttons [Y]
                // and Cancel Z, index 1 answers Y.
                var botoes = new[] { a.Destruction }.Concat(a.Buttons ?? new string[0]).Append(a.Cancel).Where(b => b != null).ToList();
                NaPrincipal(() => dialogos.Add(new Dialogo { Titulo = a.Title, Botoes = botoes, Responder = i => a.SetResult(botoes[i]), Cancelar = () => a.SetResult(a.Cancel) }));
            });
            MessagingCenter.Subscribe<Page, PromptArguments>(assinante, Page.PromptSignalName, (p, a) =>
            {
                var d = new Dialogo { Titulo = a.Title, Mensagem = a.Message, Campo = a.Placeholder ?? "", Texto = a.InitialValue ?? "", Botoes = new List<string> { a.Accept, a.Cancel } };
                d.Responder = i => a.SetResult(i == 0 ? d.Texto : null);
                d.Cancelar = () => a.SetResult(null);
                NaPrincipal(() => dialogos.Add(d));
            });
            while (fila.TryTake(out _))
            {
            }
            timers.Clear();
            dialogos.Clear();
            visiveis = new List<Page>();
            linhas = new ConditionalWeakTable<ItemsView, Dictionary<object, (DataTemplate, View)>>();
            PopupNavigation.Instance.PopAllAsync();
            while (fila.TryTake(out var acao))
                acao();
        }

        static void NaPrincipal(Action acao)
        {
            if (Environment.CurrentManagedThreadId == threadPrincipal)
                acao();
            else
                fila.Add(acao);
        }

        /// <summary>
        /// Instead of a device's endless main loop, queued work, due timers and page appearance run
        /// on the calling thread until about 150 ms pass with nothing done, little CPU used and no
        /// pool work pending, or until 10 s have passed in all.
        /// </summary>
        public static void Processar()
        {
            var total = Stopwatch.StartNew();
            var quieto = Stopwatch.StartNew();
            var cpu = Environment.CpuUsage.TotalTime;
            while (total.ElapsedMilliseconds < 10000)
            {
                bool fez = fila.TryTake(out var acao, 10);
                if (fez)
                    acao();
                else
                    fez = Timers() | AtualizarPaginas();
                if (!fez && quieto.ElapsedMilliseconds < 150)
                    continue;
                // Background work (e.g. Task.Run) that keeps the CPU busy or is still queued may post back: keep waiting.
                var agora = Environment.CpuUsage.TotalTime;
                if (!fez && (agora - cpu).TotalMilliseconds < 75 && ThreadPool.PendingWorkItemCount == 0)
                    break;
                cpu = agora;
                quieto.Restart();
            }
        }

        static bool Timers()
        {
            var vencidos = timers.Where(t => t.quando <= DateTime.UtcNow).ToList();
            foreach (var t in vencidos)
            {
                timers.Remove(t);
                if (t.acao())
                    timers.Add((DateTime.UtcNow + t.intervalo, t.intervalo, t.acao));
            }
            return vencidos.Count > 0;
        }

        static Page Topo()
        {
            var app = Application.Current;
            return app?.MainPage?.Navigation.ModalStack.LastOrDefault() ?? app?.MainPage;
        }

        static List<Page> Cadeia(Page p)
        {
            var cadeia = new List<Page>();
            while (p != null)
            {
                cadeia.Add(p);
                p = p is NavigationPage np ? np.CurrentPage : p is MultiPage<Page> mp ? mp.CurrentPage : null;
            }
            return cadeia;
        }

        static IEnumerable<Page> Todas(Page p) =>
            new[] { p }.Concat(((IElementController)p).LogicalChildren.OfType<Page>().SelectMany(Todas));

        /// <summary>
        /// Appearing and Disappearing follow from comparing the visible chain with the previous
        /// one, rather than from renderers: pages that leave hear it innermost first, then new
        /// pages outermost first.
        /// </summary>
        static bool AtualizarPaginas()
        {
            var app = Application.Current;
            if (app?.MainPage == null)
                return false;
            foreach (var p in new[] { app.MainPage }.Concat(app.MainPage.Navigation.ModalStack).Concat(PopupNavigation.Instance.PopupStack).SelectMany(Todas))
                if (!p.IsPlatformEnabled)
                    p.IsPlatformEnabled = true;
            var novas = Cadeia(Topo());
            var popup = PopupNavigation.Instance.PopupStack.LastOrDefault();
            if (popup != null)
                novas.Add(popup);
            var saem = visiveis.Where(p => !novas.Contains(p)).Reverse().ToList();
            var entram = novas.Where(p => !visiveis.Contains(p)).ToList();
            visiveis = novas;
            foreach (var p in saem)
                ((IPageController)p).SendDisappearing();
            foreach (var p in entram)
                ((IPageController)p).SendAppearing();
            return saem.Count + entram.Count > 0;
        }

        class Tela_
        {
            public readonly List<string> Linhas = new List<string>();
            public readonly List<object> Itens = new List<object>();
            public bool Numerar;

            public string Rotulo(object alvo, string texto)
            {
                if (!Numerar)
                    return texto;
                Itens.Add(alvo);
                return $"[{Itens.Count}] {texto}";
            }

            public void Item(object alvo, string texto) => Linhas.Add(Rotulo(alvo, texto));

            public void Linha(string texto)
            {
                if (!string.IsNullOrEmpty(texto))
                    Linhas.Add(texto);
            }
        }

        public static string Tela() => string.Join(Environment.NewLine, Montar().Linhas);

        static Tela_ Montar()
        {
            var t = new Tela_();
            if (Application.Current?.MainPage == null)
            {
                t.Linha("(sem tela)");
                return t;
            }
            var popup = PopupNavigation.Instance.PopupStack.LastOrDefault();
            // While a dialog is open only its lines are numbered, as a modal dialog takes every
            // touch on a device; with a popup, the popup is numbered and the page behind it is
            // not.
            t.Numerar = dialogos.Count == 0;
            if (popup != null)
            {
                Pagina(t, popup, false);
                t.Linhas.Add("----------");
                t.Numerar = false;
            }
            Pagina(t, Topo(), true);
            var d = dialogos.LastOrDefault();
            if (d != null)
            {
                t.Numerar = true;
                t.Linhas.Add("----------");
                t.Linha(d.Titulo);
                t.Linha(d.Mensagem);
                if (d.Campo != null)
                    t.Item(d, d.Texto == "" ? $"({d.Campo})" : d.Texto);
                for (int i = 0; i < d.Botoes.Count; i++)
                    t.Item((d, i), d.Botoes[i]);
            }
            return t;
        }

        static void Pagina(Tela_ t, Page topo, bool titulo)
        {
            var cadeia = Cadeia(topo);
            var folha = cadeia.Last();
            if (titulo)
                t.Linhas.Add(string.IsNullOrEmpty(folha.Title) ? $"({folha.GetType().Name})" : folha.Title);
            else
                t.Linha(folha.Title);
            if (folha.IsBusy)
                t.Linha("(processando...)");
            if (NavigationPage.GetTitleView(folha) is View vistaTitulo)
                Visitar(t, vistaTitulo);
            foreach (var ti in cadeia.SelectMany(p => p.ToolbarItems))
                if (ti.IsEnabled)
                    t.Item(ti, ti.Text ?? NomeImagem(ti.IconImageSource));
            if (folha is ContentPage cp && cp.Content != null)
                Visitar(t, cp.Content);
            foreach (var tp in cadeia.OfType<TabbedPage>())
                t.Linha(string.Join("  ", tp.Children.Select(p => t.Rotulo((tp, p), (p == tp.CurrentPage ? "*" : "") + p.Title))));
        }

        static string NomeImagem(ImageSource fonte) =>
            fonte is FileImageSource f ? f.File : fonte is UriImageSource u ? u.Uri?.ToString() : fonte != null ? "(imagem)" : null;

        static string TextoLabel(Label l) =>
            l.FormattedText != null ? string.Concat(l.FormattedText.Spans.Select(s => s.Text)) : l.Text;

        static bool Visivel(Element e) => !(e is VisualElement ve) || ve.IsVisible;

        static IEnumerable<Element> Filhos(Element e)
        {
            var filhos = ((IElementController)e).LogicalChildren.Where(Visivel);
            return e is Grid ? filhos.OrderBy(c => Grid.GetRow((BindableObject)c)).ThenBy(c => Grid.GetColumn((BindableObject)c)) : filhos;
        }

        static string Textos(Element e, bool imagens)
        {
            var textos = new List<string>();
            void Juntar(Element x)
            {
                if (!Visivel(x))
                    return;
                var texto = x is Label l ? TextoLabel(l) : x is Button b ? b.Text ?? (imagens ? NomeImagem(b.ImageSource) : null)
                    : x is InputView iv ? iv.Text : imagens && x is Image i ? NomeImagem(i.Source) : imagens && x is ImageButton ib ? NomeImagem(ib.Source) : null;
                if (!string.IsNullOrEmpty(texto))
                    textos.Add(texto);
                foreach (var f in Filhos(x))
                    Juntar(f);
            }
            Juntar(e);
            return string.Join(" | ", textos);
        }

        static IEnumerable<View> Botoes(Element e) =>
            Filhos(e).SelectMany(f => f is Button || f is ImageButton ? new[] { (View)f } : Botoes(f)).Where(b => b.IsEnabled);

        static void Visitar(Tela_ t, Element e)
        {
            if (!Visivel(e))
                return;
            if (e is View v && v.GestureRecognizers.OfType<TapGestureRecognizer>().Any())
            {
                t.Item(v, Textos(v, true));
                // Buttons inside a tappable view take their own taps, as on a phone.
                foreach (var b in Botoes(v))
                    t.Item(b, b is Button bt ? bt.Text ?? NomeImagem(bt.ImageSource) : NomeImagem(((ImageButton)b).Source));
                return;
            }
            switch (e)
            {
                case Label l:
                    t.Linha(TextoLabel(l));
                    return;
                case Button b:
                    var texto = string.IsNullOrEmpty(b.Text) ? NomeImagem(b.ImageSource) : b.Text;
                    if (b.IsEnabled)
                        t.Item(b, texto);
                    else
                        t.Linha(texto);
                    return;
                case ImageButton ib:
                    t.Item(ib, NomeImagem(ib.Source));
                    return;
                case InputView iv:
                    var valor = string.IsNullOrEmpty(iv.Text) ? $"({(string.IsNullOrEmpty(iv.Placeholder) ? "vazio" : iv.Placeholder)})"
                        : iv is Entry en && en.IsPassword ? new string('*', iv.Text.Length) : iv.Text;
                    if (iv.IsEnabled && !iv.IsReadOnly)
                        t.Item(iv, valor);
                    else
                        t.Linha(valor);
                    return;
                case ListView lv:
                    Lista(t, lv);
                    return;
                case ItemsView iv:
                    Colecao(t, iv);
                    return;
            }
            foreach (var f in Filhos(e))
                Visitar(t, f);
        }

        static void Lista(Tela_ t, ListView lv)
        {
            var controle = (IListViewController)lv;
            if (controle.HeaderElement != null)
                Visitar(t, controle.HeaderElement);
            if (lv.IsPullToRefreshEnabled && lv.IsEnabled)
                t.Item(controle, "(atualizar)");
            var celulas = ((ITemplatedItemsView<Cell>)lv).TemplatedItems;
            // A list on screen has its renderer (which takes ScrollTo); a row shown for the first time appears.
            if (!lv.IsPlatformEnabled)
                lv.IsPlatformEnabled = true;
            // Every row is listed with no scrolling, and each cell raises ItemAppearing once, the
            // first time it is listed, rather than as it scrolls into view on a device.
            for (int i = 0; i < celulas.Count; i++)
            {
                var celula = celulas[i];
                if (mostradas.TryAdd(celula, null))
                    lv.SendCellAppearing(celula);
                var texto = celula is TextCell tc ? string.Join(" | ", new[] { tc.Text, tc.Detail }.Where(s => !string.IsNullOrEmpty(s)))
                    : celula is ViewCell vc && vc.View != null ? Textos(vc.View, false) : "";
                if (celula.IsEnabled)
                    t.Item((lv, i, celula), texto);
                else
                    t.Linha(texto);
            }
            if (controle.FooterElement != null)
                Visitar(t, controle.FooterElement);
        }

        static void Colecao(Tela_ t, ItemsView iv)
        {
            var itens = iv.ItemsSource?.Cast<object>().ToList() ?? new List<object>();
            if (itens.Count == 0)
            {
                if (iv.EmptyView is View vazio)
                    Visitar(t, vazio);
                else
                    t.Linha(iv.EmptyView?.ToString());
                return;
            }
            var criadas = linhas.GetOrCreateValue(iv);
            foreach (var item in itens)
            {
                var modelo = iv.ItemTemplate is DataTemplateSelector seletor ? seletor.SelectTemplate(item, iv) : iv.ItemTemplate;
                if (!criadas.TryGetValue(item, out var linha) || linha.Item1 != modelo)
                {
                    var vista = modelo?.CreateContent() as View ?? new Label { Text = item?.ToString() };
                    vista.BindingContext = item;
                    vista.Parent = iv;
                    criadas[item] = linha = (modelo, vista);
                }
                if (iv is SelectableItemsView sv && sv.SelectionMode != SelectionMode.None)
                    t.Item((sv, item), Textos(linha.Item2, true));
                else
                    Visitar(t, linha.Item2);
            }
        }

        /// <summary>
        /// Commands are back, tap N and type N text, with N counted from 1 on the screen as it is
        /// now; for example, "type 2 ab c" splits into three parts and types "ab c" into item 2.
        /// </summary>
        public static void Executar(string comando)
        {
            var partes = (comando ?? "").Trim().Split(' ', 3);
            var t = Montar();
            int n = 0;
            object alvo = partes.Length > 1 && int.TryParse(partes[1], out n) && n >= 1 && n <= t.Itens.Count ? t.Itens[n - 1] : null;
            if (partes[0] == "back" && partes.Length == 1)
                Voltar();
            else if (partes[0] == "tap" && partes.Length == 2 && alvo != null)
                Tocar(alvo);
            else if (partes[0] == "type" && partes.Length >= 2 && (alvo is InputView || alvo is Dialogo))
                Digitar(alvo, partes.Length == 3 ? partes[2] : "");
            else
            {
                Console.Out.WriteLine(partes[0] == "tap" || partes[0] == "type" ? $"(item inválido: {comando})" : $"(comando desconhecido: {comando})");
                return;
            }
            Processar();
        }

        static void Voltar()
        {
            var d = dialogos.LastOrDefault();
            if (d != null)
            {
                dialogos.Remove(d);
                d.Cancelar();
            }
            else if (PopupNavigation.Instance.PopupStack.Count > 0)
                PopupNavigation.Instance.PopAsync();
            else
                Topo()?.SendBackButtonPressed();
        }

        static void Focar(VisualElement ve, bool foco) =>
            ((IVisualElementController)ve).SetValueFromRenderer(VisualElement.IsFocusedPropertyKey, foco);

        static void Tocar(object alvo)
        {
            switch (alvo)
            {
                case View v when v.GestureRecognizers.OfType<TapGestureRecognizer>().Any():
                    foreach (var g in v.GestureRecognizers.OfType<TapGestureRecognizer>().ToList())
                        g.SendTapped(v);
                    break;
                case IButtonController b:
                    b.SendClicked();
                    break;
                case InputView iv:
                    Focar(iv, true);
                    Focar(iv, false);
                    break;
                case IListViewController lv:
                    lv.SendRefreshing();
                    break;
                case ValueTuple<ListView, int, Cell> linha:
                    ((IListViewController)linha.Item1).NotifyRowTapped(linha.Item2, linha.Item3);
                    break;
                case ValueTuple<SelectableItemsView, object> selecao:
                    selecao.Item1.SelectedItem = selecao.Item2;
                    break;
                case ToolbarItem ti:
                    ((IMenuItemController)ti).Activate();
                    break;
                case ValueTuple<TabbedPage, Page> aba:
                    aba.Item1.CurrentPage = aba.Item2;
                    break;
                case ValueTuple<Dialogo, int> botao:
                    dialogos.Remove(botao.Item1);
                    botao.Item1.Responder(botao.Item2);
                    break;
            }
        }

        static void Digitar(object alvo, string texto)
        {
            if (alvo is Dialogo d)
            {
                d.Texto = texto;
                return;
            }
            var iv = (InputView)alvo;
            var controle = (IElementController)iv;
            Focar(iv, true);
            // The field is cleared and then filled one character at a time, stopping at MaxLength,
            // so TextChanged fires per character as with a keyboard; with MaxLength 3, typing abcd
            // leaves abc.
            controle.SetValueFromRenderer(InputView.TextProperty, "");
            foreach (var c in texto)
                if ((iv.Text ?? "").Length < iv.MaxLength)
                    controle.SetValueFromRenderer(InputView.TextProperty, (iv.Text ?? "") + c);
            Focar(iv, false);
        }
    }
}
