using System;
using Xamarin.CommunityToolkit.Effects;
using Xamarin.Forms;
using Xamarin.Forms.Shapes;
using Xamarin.Forms.Xaml;
using Associado.LanteTro.ViewModels;

namespace Associado.LanteTro.Pages {
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PagCartoesUsuario : ContentPage {
        /// <summary>
        /// Kept as a field so code outside InitializeComponent can reach the recurring-card layout.
        /// </summary>
        private Grid grdCartaoRecorrente;
        private Grid lvtCartoes;

        /// <summary>
        /// Builds the page in code; the two card areas share one root row, shown by separate
        /// bindings.
        /// </summary>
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
    }
}
