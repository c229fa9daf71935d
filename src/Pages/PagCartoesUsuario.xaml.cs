/*
 * Builds the card-management page in code and binds it to a CartoesUsuarioViewModel created in the
 * constructor. Two alternative layouts share the single cell of the root grid. One is a tabbed
 * view, shown when PermiteCartaoRecorrente is true, that switches between a recurring-card panel
 * and a device-saved card list. The other is a plain card list, shown when MenuCartoesPadrao is
 * true. Both lists bind to PagamentocartaoCredito and get rows from TemplateCartoesPadrao or
 * TemplateCartoesDispositivo, which build the row with one of this page's template methods and
 * pass it through ComToque so a tap opens that card in PagEditarCartaoUsuario. OnAppearing copies
 * the holder from DataCliente into the view model before asking it to load.
 */
using System;
using System.Linq;
using Xamarin.CommunityToolkit.Effects;
using Xamarin.Forms;
using Xamarin.Forms.Shapes;
using Xamarin.Forms.Xaml;
using Associado.LanteTro.ViewModels;
using S4EMobile.Associado.ViewModels;
using S4EMobile.Planos.Associado.Helpers;
using Associado.LanteTro.Model;
using S4EMobile.Associado.ModelView;
using S4EMobile.Core;
using S4EMobile.Core.Models;
using S4EMobile.PlanosAssociado.ModelView;
using Color = Xamarin.Forms.Color;

namespace Associado.LanteTro.Pages {
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PagCartoesUsuario : ContentPage {
        /// <summary>
        /// Recurring-card panel: row 0 shows the registered card (visible when
        /// PossuiCartaoRecorrenteCadastrado), row 1 the add button (visible when
        /// IsVisibleBtnAddRecorrente).
        /// </summary>
        private Grid grdCartaoRecorrente;
        /// <summary>
        /// Plain list layout; the row templates also read its BindingContext, inherited from the
        /// page, to reach the view model's RemoveCartao command.
        /// </summary>
        private Grid lvtCartoes;

        private void InitializeComponent() {
            Title = "Cartões";
            this.SetAppThemeColor(BackgroundColorProperty, Color.White, Color.White);

            var grdPrincipal = new Grid();
            grdPrincipal.RowDefinitions.Add(new RowDefinition { Height = GridLength.Star });

            var grdConteudo = new Grid();
            grdConteudo.SetBinding(IsVisibleProperty, "PermiteCartaoRecorrente");
            grdConteudo.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            grdConteudo.RowDefinitions.Add(new RowDefinition { Height = GridLength.Star });

            var grdAbas = new Grid {
                Margin = new Thickness(0, 17, 0, 0),
                HorizontalOptions = LayoutOptions.FillAndExpand,
                ColumnSpacing = 0
            };
            Grid.SetRow(grdAbas, 0);
            grdAbas.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(5, GridUnitType.Star) });
            grdAbas.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(5, GridUnitType.Star) });

            var grdAbaRecorrente = new Grid {
                HorizontalOptions = LayoutOptions.Fill,
                VerticalOptions = LayoutOptions.FillAndExpand
            };
            Grid.SetColumn(grdAbaRecorrente, 0);
            var tapRecorrente = new TapGestureRecognizer();
            tapRecorrente.SetBinding(TapGestureRecognizer.CommandProperty, "ClickRecorrente");
            grdAbaRecorrente.GestureRecognizers.Add(tapRecorrente);

            var lblRecorrente = new Label {
                Text = "RECORRENTE",
                HorizontalTextAlignment = TextAlignment.Center,
                FontSize = 11,
                Margin = new Thickness(0, 0, 0, 2),
                VerticalOptions = LayoutOptions.Center
            };
            Grid.SetRow(lblRecorrente, 0);
            lblRecorrente.SetBinding(Label.TextColorProperty, "CorTextoRecorrente");
            lblRecorrente.SetBinding(Label.FontAttributesProperty, "FontAtributesRecorrente");
            grdAbaRecorrente.Children.Add(lblRecorrente);

            var linhaRecorrente = new Line {
                VerticalOptions = LayoutOptions.Center,
                HeightRequest = 4,
                HorizontalOptions = LayoutOptions.FillAndExpand
            };
            linhaRecorrente.SetBinding(BackgroundColorProperty, "BackgroundColorLineRecorrente");
            Grid.SetRow(linhaRecorrente, 1);
            grdAbaRecorrente.Children.Add(linhaRecorrente);
            grdAbas.Children.Add(grdAbaRecorrente);

            var grdAbaDispositivo = new Grid {
                VerticalOptions = LayoutOptions.FillAndExpand,
                HorizontalOptions = LayoutOptions.Fill
            };
            Grid.SetColumn(grdAbaDispositivo, 1);
            var tapDispositivo = new TapGestureRecognizer();
            tapDispositivo.SetBinding(TapGestureRecognizer.CommandProperty, "ClickArmazenadosDispositivo");
            grdAbaDispositivo.GestureRecognizers.Add(tapDispositivo);

            var lblDispositivo = new Label {
                Text = "SALVOS NO DISPOSITIVO",
                FontSize = 11,
                Margin = new Thickness(2, 0, 0, 2),
                VerticalOptions = LayoutOptions.Center,
                HorizontalTextAlignment = TextAlignment.Center
            };
            Grid.SetRow(lblDispositivo, 0);
            lblDispositivo.SetBinding(Label.TextColorProperty, "CorTextoArmazenadosDispositivo");
            lblDispositivo.SetBinding(Label.FontAttributesProperty, "FontAtributesArmazenadosDispositivo");
            grdAbaDispositivo.Children.Add(lblDispositivo);

            var linhaDispositivo = new Line {
                VerticalOptions = LayoutOptions.Center,
                HeightRequest = 4,
                HorizontalOptions = LayoutOptions.FillAndExpand
            };
            linhaDispositivo.SetBinding(BackgroundColorProperty, "BackgroundColorLineArmazenadosDispositivo");
            Grid.SetRow(linhaDispositivo, 1);
            grdAbaDispositivo.Children.Add(linhaDispositivo);
            grdAbas.Children.Add(grdAbaDispositivo);
            grdConteudo.Children.Add(grdAbas);

            var grdDispositivo = new Grid();
            Grid.SetRow(grdDispositivo, 1);
            grdDispositivo.SetBinding(IsVisibleProperty, "IsVisibleArmazenadosDispositivo");
            grdDispositivo.RowDefinitions.Add(new RowDefinition { Height = GridLength.Star });
            grdDispositivo.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });

            var cvDispositivo = new CollectionView {
                Margin = new Thickness(15, 25, 15, 5),
                Footer = new StackLayout()
            };
            Grid.SetRow(cvDispositivo, 0);
            cvDispositivo.SetBinding(ItemsView.ItemsSourceProperty, "PagamentocartaoCredito");
            var templateDispositivo = new TemplateCartoesDispositivo { root = this };
            var itemTemplateDispositivo = new DataTemplate(templateDispositivo.LoadDataTemplate);
            templateDispositivo.parentValues = new object[] { itemTemplateDispositivo, cvDispositivo, grdDispositivo, grdConteudo, grdPrincipal, this };
            cvDispositivo.ItemTemplate = itemTemplateDispositivo;
            grdDispositivo.Children.Add(cvDispositivo);

            var grdBotaoDispositivo = new Grid();
            Grid.SetRow(grdBotaoDispositivo, 1);
            grdBotaoDispositivo.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(2, GridUnitType.Star) });
            grdBotaoDispositivo.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(6, GridUnitType.Star) });
            grdBotaoDispositivo.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(2, GridUnitType.Star) });

            var btnAddDispositivo = new Button {
                CornerRadius = 10,
                FontSize = 14,
                ImageSource = "baseline_add_white_24",
                HorizontalOptions = LayoutOptions.FillAndExpand,
                TextTransform = TextTransform.None,
                Text = "Adicionar Cartão",
                TextColor = Color.White,
                Margin = new Thickness(0, 15, 0, 15),
                VerticalOptions = LayoutOptions.Center
            };
            btnAddDispositivo.SetBinding(BackgroundColorProperty, "BackgroundColorBtn");
            btnAddDispositivo.SetBinding(Button.CommandProperty, "AddCartao");
            Grid.SetColumn(btnAddDispositivo, 1);
            grdBotaoDispositivo.Children.Add(btnAddDispositivo);
            grdDispositivo.Children.Add(grdBotaoDispositivo);
            grdConteudo.Children.Add(grdDispositivo);

            var grdRecorrente = new Grid();
            Grid.SetRow(grdRecorrente, 1);
            grdRecorrente.SetBinding(IsVisibleProperty, "IsVisibleRecorrente");

            grdCartaoRecorrente = new Grid {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand
            };
            grdCartaoRecorrente.RowDefinitions.Add(new RowDefinition { Height = GridLength.Star });
            grdCartaoRecorrente.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });

            var grdCartaoCadastrado = new Grid { Margin = new Thickness(15, 25, 15, 5) };
            Grid.SetRow(grdCartaoCadastrado, 0);
            grdCartaoCadastrado.SetBinding(IsVisibleProperty, "PossuiCartaoRecorrenteCadastrado");
            grdCartaoCadastrado.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            grdCartaoCadastrado.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            grdCartaoCadastrado.RowDefinitions.Add(new RowDefinition { Height = new GridLength(1) });
            grdCartaoCadastrado.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            grdCartaoCadastrado.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(2, GridUnitType.Star) });
            grdCartaoCadastrado.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(7, GridUnitType.Star) });
            grdCartaoCadastrado.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });

            var imgLogo = new Image {
                HorizontalOptions = LayoutOptions.Start,
                VerticalOptions = LayoutOptions.Center,
                HeightRequest = 30,
                Margin = new Thickness(0, 0, 10, 0)
            };
            Grid.SetColumn(imgLogo, 0);
            Grid.SetRowSpan(imgLogo, 2);
            Grid.SetRow(imgLogo, 0);
            imgLogo.SetBinding(Image.SourceProperty, "CartaoRecorrente.cartao.ImagemLogo");
            grdCartaoCadastrado.Children.Add(imgLogo);

            var spanNumero = new Span();
            spanNumero.SetBinding(Span.TextProperty, "CartaoRecorrente.cartao.NumeroOfuscado");
            var lblNumero = new Label {
                VerticalOptions = LayoutOptions.Center,
                FormattedText = new FormattedString { Spans = { spanNumero } }
            };
            Grid.SetRow(lblNumero, 0);
            Grid.SetColumn(lblNumero, 1);
            lblNumero.SetDynamicResource(StyleProperty, "listViewCellLabel");
            grdCartaoCadastrado.Children.Add(lblNumero);

            var spanMes = new Span();
            spanMes.SetBinding(Span.TextProperty, "CartaoRecorrente.cartao.ExpiracaoMes");
            var spanAno = new Span();
            spanAno.SetBinding(Span.TextProperty, "CartaoRecorrente.cartao.ExpiracaoAno");
            var lblExpiracao = new Label {
                VerticalOptions = LayoutOptions.Center,
                Margin = new Thickness(0, 0, 0, 16),
                FormattedText = new FormattedString { Spans = { spanMes, new Span { Text = "/" }, spanAno } }
            };
            Grid.SetRow(lblExpiracao, 1);
            Grid.SetColumn(lblExpiracao, 1);
            lblExpiracao.SetDynamicResource(StyleProperty, "listViewCellLabel");
            grdCartaoCadastrado.Children.Add(lblExpiracao);

            var linhaSeparador = new Line {
                HorizontalOptions = LayoutOptions.Fill,
                HeightRequest = 1,
                BackgroundColor = Color.Black
            };
            Grid.SetColumnSpan(linhaSeparador, 3);
            Grid.SetRow(linhaSeparador, 2);
            grdCartaoCadastrado.Children.Add(linhaSeparador);

            var grdSubstituir = new Grid {
                Padding = new Thickness(32, 0, 32, 0),
                HorizontalOptions = LayoutOptions.Center,
                Margin = new Thickness(0, 16, 0, 0),
                HeightRequest = 50
            };
            grdSubstituir.SetValue(CornerRadiusEffect.CornerRadiusProperty, new CornerRadius(10));
            Grid.SetRow(grdSubstituir, 3);
            Grid.SetColumnSpan(grdSubstituir, 3);
            grdSubstituir.SetBinding(BackgroundColorProperty, "BackgroundColorBtn");
            grdSubstituir.RowDefinitions.Add(new RowDefinition { Height = GridLength.Star });
            grdSubstituir.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
            grdSubstituir.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
            var tapSubstituir = new TapGestureRecognizer();
            tapSubstituir.SetBinding(TapGestureRecognizer.CommandProperty, "AddCartaoRecorrente");
            grdSubstituir.GestureRecognizers.Add(tapSubstituir);

            var lblSubstituir = new Label {
                Text = "Substituir cartão",
                TextColor = Color.White,
                HorizontalOptions = LayoutOptions.Center,
                FontSize = 14,
                VerticalOptions = LayoutOptions.Center
            };
            Grid.SetRow(lblSubstituir, 0);
            Grid.SetColumn(lblSubstituir, 1);
            grdSubstituir.Children.Add(lblSubstituir);

            var imgSubstituir = new Image {
                Source = "baseline_wifi_protected_setup_white_24",
                Aspect = Aspect.AspectFill,
                VerticalOptions = LayoutOptions.Center,
                HeightRequest = 24,
                WidthRequest = 24,
                HorizontalOptions = LayoutOptions.Start
            };
            Grid.SetColumn(imgSubstituir, 0);
            grdSubstituir.Children.Add(imgSubstituir);
            grdCartaoCadastrado.Children.Add(grdSubstituir);
            grdCartaoRecorrente.Children.Add(grdCartaoCadastrado);

            var grdBotaoRecorrente = new Grid();
            Grid.SetRow(grdBotaoRecorrente, 1);
            grdBotaoRecorrente.SetBinding(IsVisibleProperty, "IsVisibleBtnAddRecorrente");
            grdBotaoRecorrente.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(2, GridUnitType.Star) });
            grdBotaoRecorrente.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(6, GridUnitType.Star) });
            grdBotaoRecorrente.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(2, GridUnitType.Star) });

            var btnAddRecorrente = new Button {
                TextTransform = TextTransform.None,
                CornerRadius = 10,
                FontSize = 14,
                ImageSource = "baseline_add_white_24",
                HorizontalOptions = LayoutOptions.FillAndExpand,
                Text = "Adicionar Cartão",
                TextColor = Color.White,
                Margin = new Thickness(0, 15, 0, 15),
                VerticalOptions = LayoutOptions.Center
            };
            btnAddRecorrente.SetBinding(BackgroundColorProperty, "BackgroundColorBtn");
            btnAddRecorrente.SetBinding(Button.CommandProperty, "AddCartaoRecorrente");
            Grid.SetColumn(btnAddRecorrente, 1);
            grdBotaoRecorrente.Children.Add(btnAddRecorrente);
            grdCartaoRecorrente.Children.Add(grdBotaoRecorrente);
            grdRecorrente.Children.Add(grdCartaoRecorrente);
            grdConteudo.Children.Add(grdRecorrente);
            grdPrincipal.Children.Add(grdConteudo);

            lvtCartoes = new Grid();
            lvtCartoes.SetBinding(IsVisibleProperty, "MenuCartoesPadrao");
            lvtCartoes.RowDefinitions.Add(new RowDefinition { Height = GridLength.Star });
            lvtCartoes.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });

            var cvCartoes = new CollectionView {
                Margin = new Thickness(15, 25, 15, 5),
                Footer = new StackLayout()
            };
            Grid.SetRow(cvCartoes, 0);
            cvCartoes.SetBinding(ItemsView.ItemsSourceProperty, "PagamentocartaoCredito");
            var templatePadrao = new TemplateCartoesPadrao { root = this };
            var itemTemplatePadrao = new DataTemplate(templatePadrao.LoadDataTemplate);
            templatePadrao.parentValues = new object[] { itemTemplatePadrao, cvCartoes, lvtCartoes, grdPrincipal, this };
            cvCartoes.ItemTemplate = itemTemplatePadrao;
            lvtCartoes.Children.Add(cvCartoes);

            var grdBotaoCartoes = new Grid();
            Grid.SetRow(grdBotaoCartoes, 1);
            grdBotaoCartoes.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(2, GridUnitType.Star) });
            grdBotaoCartoes.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(6, GridUnitType.Star) });
            grdBotaoCartoes.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(2, GridUnitType.Star) });

            var btnAddCartao = new Button {
                CornerRadius = 10,
                FontSize = 14,
                ImageSource = "baseline_add_white_24",
                HorizontalOptions = LayoutOptions.FillAndExpand,
                TextTransform = TextTransform.None,
                Text = "Adicionar Cartão",
                TextColor = Color.White,
                Margin = new Thickness(0, 15, 0, 15),
                VerticalOptions = LayoutOptions.Center
            };
            btnAddCartao.SetBinding(BackgroundColorProperty, "BackgroundColorBtn");
            btnAddCartao.SetBinding(Button.CommandProperty, "AddCartao");
            Grid.SetColumn(btnAddCartao, 1);
            grdBotaoCartoes.Children.Add(btnAddCartao);
            lvtCartoes.Children.Add(grdBotaoCartoes);
            grdPrincipal.Children.Add(lvtCartoes);

            Content = grdPrincipal;
        }

        public PagCartoesUsuario()
        {
            InitializeComponent();
            // Replaces the literal title set in InitializeComponent with the localized resource.
            Title = S4EMobile.Planos.Associado.Properties.AppResources.Cartoes;
            // Android-only setting applied to the whole Application: the window pans instead of
            // resizing when the soft keyboard opens.
            Xamarin.Forms.PlatformConfiguration.AndroidSpecific.Application.SetWindowSoftInputModeAdjust(Application.Current, Xamarin.Forms.PlatformConfiguration.AndroidSpecific.WindowSoftInputModeAdjust.Pan);
            // AddCartao reuses OnIncluirCartao_Tapped with null event args, so every "Adicionar
            // Cartão" button bound to AddCartao opens the same empty-card editor; pagina gives the
            // view model a reference back to this page.
            BindingContext = new CartoesUsuarioViewModel { pagina = this, AddCartao = new Command(() => OnIncluirCartao_Tapped(this, null)) };
        }

        #region private data

        /// <summary>
        /// Typed view of BindingContext; the cast throws if the context is ever replaced by another
        /// type.
        /// </summary>
        CartoesUsuarioViewModel PgCartoesUsuario
        {
            get { return (CartoesUsuarioViewModel)BindingContext; }
        }
        DataClienteModelView _clientemodelview;
        /// <summary>
        /// Created lazily on first read, so OnAppearing always gets an instance unless the setter
        /// stores null; the setter lets a caller supply its own.
        /// </summary>
        DataClienteModelView DataCliente
        {
            get
            {
                if (_clientemodelview == null)
                    _clientemodelview = new DataClienteModelView();

                return _clientemodelview;
            }
            set { _clientemodelview = value; }
        }

        #endregion

        #region event handlers

        /// <summary>
        /// async void: the try block must catch everything, since an exception leaving this method
        /// cannot reach a caller.
        /// </summary>
        protected override async void OnAppearing()
        {
            base.OnAppearing();

            // Copies only Nome and Codigo into a new PacienteModel rather than handing over
            // DataCliente.Titular itself.
            PgCartoesUsuario.Titular = new PacienteModel() { Nome = DataCliente.Titular.Nome, Codigo = DataCliente.Titular.Codigo };
            // A null Teste is treated as false.
            PgCartoesUsuario.Teste = (DataCliente.Teste.HasValue) ? DataCliente.Teste.Value : false;

            // The specific catches must precede the general Exception catch; C# rejects a catch
            // that an earlier one already covers.
            try
            {
                await PgCartoesUsuario.LoadUsuario();
            }
            catch (AggregateException ag)
            {
                // The returned task is discarded, so this path does not wait for the helper to
                // finish.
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

        async void OnIncluirCartao_Tapped(System.Object sender, Xamarin.Forms.TappedEventArgs e)
        {
            App.Helper.AnalyticsTrackEvent("PagCartaoUsuario", "Click", "Incluir novo cartão");

            // The editor receives a new PagamentoCartaoCredito wrapping an empty CartaoDeCredito,
            // which is how it is opened in "include" mode here.
            await PgCartoesUsuario.PageService.PushAsync(new PagEditarCartaoUsuario(new PagamentoCartaoCredito { cartao = new CartaoDeCredito() }) { Title = S4EMobile.Planos.Associado.Properties.AppResources.IncluirCartao });
        }

        async void StackLayout_Tapped(System.Object sender, Xamarin.Forms.TappedEventArgs e)
        {
            App.Helper.AnalyticsTrackEvent("PagCartaoUsuario", "Click", "Alterar cartão existente");

            // Rows wrapped by ComToque pass the item's Id as the tap parameter; only when it is
            // null does the sender's ClassId serve as the key.
            var text = (e.Parameter == null) ? (sender as StackLayout).ClassId : e.Parameter.ToString();
            // First throws if no card's Id equals the key, e.g. when the list changed between
            // render and tap.
            await PgCartoesUsuario.PageService.PushAsync(new Pages.PagEditarCartaoUsuario(PgCartoesUsuario.PagamentocartaoCredito.First(obj => obj.Id == text)));
        }

        #endregion

        /// <summary>
        /// Row layout for the plain list: rows Auto, Auto and a 1-unit separator, columns 2*, 7*,
        /// Auto. Children.Add(view, left, right, top, bottom) uses exclusive ends, so (0, 1, 0, 2)
        /// places the logo in column 0 across both text rows, and (0, 3, 2, 3) stretches the
        /// separator over all three columns in row 2.
        /// </summary>
        internal DataTemplate LoadDataTemplate()
        {
                return new DataTemplate(() =>
                {
                    var grid = new Grid
                    {
                        StyleId = "grdCartao",
                        RowDefinitions = {
                            new RowDefinition { Height = new GridLength(1, GridUnitType.Auto)},
                            new RowDefinition { Height = new GridLength(1, GridUnitType.Auto)},
                            new RowDefinition { Height = new GridLength(1, GridUnitType.Absolute)},

                        },
                        ColumnDefinitions = {
                            new ColumnDefinition { Width = new GridLength (2, GridUnitType.Star) },
                            new ColumnDefinition { Width = new GridLength (7, GridUnitType.Star) },
                            new ColumnDefinition { Width = new GridLength (1, GridUnitType.Auto) }
                        },
                        Margin = new Thickness(0, 15, 0, 10)
                    };
                    var cardImage = new Image()
                    {
                        VerticalOptions = LayoutOptions.Center,
                        HorizontalOptions = LayoutOptions.Start,
                        HeightRequest = 30,
                    };
                    cardImage.SetBinding(Image.SourceProperty, "cartao.ImagemLogo");

                    grid.Children.Add(cardImage, 0, 1, 0, 2);

                    var lblTitulo = new Label
                    {
                        VerticalOptions = LayoutOptions.Center,
                    };
                    lblTitulo.SetBinding(Label.TextProperty, "cartao.Nome");
                    lblTitulo.SetDynamicResource(Label.StyleProperty, "listViewCellLabel");

                    // Add(view, column, row): the name goes in column 1, row 0, and the masked
                    // number below it in row 1.
                    grid.Children.Add(lblTitulo, 1, 0);

                    var lblNumero = new Label
                    {
                        FormattedText = new FormattedString
                        {
                            Spans = {new Span()
                            }
                        },
                        VerticalOptions = LayoutOptions.Center,
                    };
                    lblNumero.SetDynamicResource(Label.StyleProperty, "listViewCellLabel");
                    lblNumero.FormattedText.Spans[0].SetBinding(Span.TextProperty, "cartao.NumeroOfuscado");
                    grid.Children.Add(lblNumero, 1, 1);

                    var layoutRightBtn = new StackLayout
                    {
                        Orientation = StackOrientation.Horizontal,
                        VerticalOptions = LayoutOptions.Start,
                        Margin = new Thickness(0, 0, 0, 10),
                        Spacing = 0,
                    };

                    var layoutTrash = new StackLayout
                    {
                        Orientation = StackOrientation.Vertical,
                        Spacing = 0,
                    };

                    var trashButton = new ImageButton
                    {
                        BackgroundColor = Color.Transparent,
                        Source = "trash",
                    };
                    trashButton.SetBinding(ImageButton.CommandProperty, "RemoveCartao");
                    // Rebinding BindingContext makes the "RemoveCartao" path resolve on the page's
                    // view model instead of on the card item the row is bound to.
                    trashButton.SetBinding(BindingContextProperty, new Binding("BindingContext", source: lvtCartoes));
                    // The row grid's BindingContext is the card item itself, so the command
                    // receives the card to remove.
                    trashButton.SetBinding(ImageButton.CommandParameterProperty, new Binding("BindingContext", source: grid));
                    trashButton.HeightRequest = 55;
                    trashButton.WidthRequest = 55;
                    layoutTrash.Children.Add(trashButton);

                    var lblTrash = new Label
                    {
                        Text = "EXCLUIR",
                        FontSize = 10,
                        FontAttributes = FontAttributes.Bold,
                        HorizontalOptions = LayoutOptions.Center
                    };
                    layoutTrash.Children.Add(lblTrash);

                    layoutRightBtn.Children.Add(layoutTrash);

                    // Column 2 is Auto width, so the trash button's 55 by 55 size decides how wide
                    // the column gets.
                    grid.Children.Add(layoutRightBtn, 2, 3, 0, 2);


                    var lineSimple = new Xamarin.Forms.Shapes.Line
                    {
                        HorizontalOptions = LayoutOptions.Fill,
                        BackgroundColor = Color.Black,
                    };
                    grid.Children.Add(lineSimple, 0, 3, 2, 3);

                    return grid;
                });
        }

        /// <summary>
        /// Same row layout as LoadDataTemplate except for a 6* middle column and a 10-unit right
        /// margin on the logo; used by the device-saved list.
        /// </summary>
        internal DataTemplate CriarTemplateDispositivo()
        {
            #region Data Template
            return new DataTemplate(delegate
            {
                var grdCartao = new Grid
                {
                    Margin = new Thickness(0, 15, 0, 10),
                    RowDefinitions =
                        {
                            new RowDefinition { Height = new GridLength(1, GridUnitType.Auto) },
                            new RowDefinition { Height = new GridLength(1, GridUnitType.Auto) },
                            new RowDefinition {Height = new GridLength(1, GridUnitType.Absolute)}
                        },
                    ColumnDefinitions =
                        {
                            new ColumnDefinition { Width = new GridLength(2, GridUnitType.Star) },
                            new ColumnDefinition { Width = new GridLength(6, GridUnitType.Star) },
                            new ColumnDefinition { Width = new GridLength(1, GridUnitType.Auto) }
                        }

                };

                var imgLogo = new Image
                {
                    VerticalOptions = LayoutOptions.Center,
                    HorizontalOptions = LayoutOptions.Start,
                    HeightRequest = 30,
                    Margin = new Thickness(0, 0, 10, 0)
                };
                imgLogo.SetBinding(Image.SourceProperty, "cartao.ImagemLogo");
                grdCartao.Children.Add(imgLogo, 0, 1, 0, 2);

                #region Código do Cartão e Logo

                var lblNome = new Label
                {
                    VerticalOptions = LayoutOptions.Center
                };
                lblNome.SetBinding(Label.TextProperty, "cartao.Nome");
                lblNome.SetDynamicResource(VisualElement.StyleProperty, "listViewCellLabel");
                grdCartao.Children.Add(lblNome, 1, 0);

                var spnNumero = new Span();
                spnNumero.SetBinding(Span.TextProperty, "cartao.NumeroOfuscado");

                var lblNumero = new Label
                {
                    VerticalOptions = LayoutOptions.Center,
                    FormattedText = new FormattedString
                    {
                        Spans =
                        {
                            spnNumero
                        }
                    }
                };
                lblNumero.SetDynamicResource(VisualElement.StyleProperty, "listViewCellLabel");
                grdCartao.Children.Add(lblNumero, 1, 1);
                #endregion

                var btnExcluir = new ImageButton
                {
                    HeightRequest = 55,
                    WidthRequest = 55,
                    BackgroundColor = Color.Transparent,
                    Source = "trash"
                };
                btnExcluir.SetBinding(ImageButton.CommandProperty, "RemoveCartao");
                // The device list is not inside lvtCartoes, but lvtCartoes inherits the page's
                // BindingContext, so RemoveCartao still resolves on the view model.
                btnExcluir.SetBinding(BindableObject.BindingContextProperty, new Binding("BindingContext", source: this.lvtCartoes));
                btnExcluir.SetBinding(ImageButton.CommandParameterProperty, new Binding("BindingContext", source: grdCartao));

                grdCartao.Children.Add(new StackLayout
                {
                    VerticalOptions = LayoutOptions.Start,
                    Margin = new Thickness(0, 0, 0, 10),
                    Orientation = StackOrientation.Horizontal,
                    Spacing = 0,
                    Children =
                    {
                        new StackLayout
                        {
                            Orientation = StackOrientation.Vertical,
                            Spacing = 0,
                            Children =
                            {
                                btnExcluir,
                                new Label
                                {
                                    Text = "EXCLUIR",
                                    FontSize = 10,
                                    FontAttributes = FontAttributes.Bold,
                                    HorizontalOptions = LayoutOptions.Center
                                }
                            }
                        }
                    }
                }, 2, 3, 0, 2);

                grdCartao.Children.Add(new Xamarin.Forms.Shapes.Line
                {
                    HorizontalOptions = LayoutOptions.Fill,
                    BackgroundColor = Color.Black
                }, 0, 3, 2, 3);

                return grdCartao;
            });
            #endregion
        }

        /// <summary>
        /// Adds a tap recognizer to a freshly built row and returns the same view, so it can wrap a
        /// template's output.
        /// </summary>
        internal View ComToque(View linha)
        {
            var toque = new TapGestureRecognizer();
            // The recognizer takes the row's BindingContext, so "Id" resolves on the card item and
            // arrives in the handler as e.Parameter.
            toque.SetBinding(TapGestureRecognizer.CommandParameterProperty, "Id");
            // Tapped is declared with EventArgs, so the cast is needed to reuse
            // StackLayout_Tapped.
            toque.Tapped += (sender, e) => StackLayout_Tapped(sender, (TappedEventArgs)e);
            linha.GestureRecognizers.Add(toque);
            return linha;
        }
    }

    /// <summary>
    /// Row templates of the two card lists; tapping a row opens that card for editing.
    /// </summary>
    public class TemplateCartoesPadrao
    {
        public PagCartoesUsuario root;
        public object[] parentValues;

        /// <summary>
        /// Called once per list item: builds a new inner DataTemplate, creates its content at once
        /// and wraps it with ComToque, so each row gets its own view and tap handler.
        /// </summary>
        public object LoadDataTemplate() => root.ComToque((View)root.LoadDataTemplate().CreateContent());
    }

    /// <summary>
    /// Row source for the device-saved list; the same pattern as TemplateCartoesPadrao but built
    /// from CriarTemplateDispositivo.
    /// </summary>
    public class TemplateCartoesDispositivo
    {
        public PagCartoesUsuario root;
        public object[] parentValues;

        public object LoadDataTemplate() => root.ComToque((View)root.CriarTemplateDispositivo().CreateContent());
    }
}
