using Xamarin.Forms;
using Color = Xamarin.Forms.Color;

namespace Associado.LanteTro.Pages
{
    public partial class PagCartoesUsuario : ContentPage
    {
        public PagCartoesUsuario()
        {
            this.InitializeComponent();

            #region Data Template
            // The template is built in code and each call creates a new row, so bindings use
            // property paths rather than captured items.
            this.lvtCartoes.ItemTemplate = new DataTemplate(delegate
            {
                // Two auto rows hold the name and the masked number, the third row is a one-unit
                // divider; columns are logo, text in a 2:6 ratio, and the delete button sized to
                // its content.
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
                // The logo spans column 0 and both text rows, so it sits centred beside the name
                // and number.
                grdCartao.Children.Add(imgLogo, 0, 1, 0, 2);

                #region Código do Cartão e Logo

                var lblNome = new Label
                {
                    VerticalOptions = LayoutOptions.Center
                };
                lblNome.SetBinding(Label.TextProperty, "cartao.Nome");
                lblNome.SetDynamicResource(VisualElement.StyleProperty, "listViewCellLabel");
                grdCartao.Children.Add(lblNome, 1, 0);

                // The number is placed in a span inside a formatted string rather than in the
                // label's text.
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
                // The button's own context is rebound to the list's context so the "RemoveCartao"
                // binding above resolves against the page's view model rather than the row item.
                btnExcluir.SetBinding(BindableObject.BindingContextProperty, new Binding("BindingContext", source: this.lvtCartoes));
                // The parameter is taken from the grid, which still holds the row item, so the
                // command receives the card to remove; binding to the button would pass the view
                // model instead.
                btnExcluir.SetBinding(ImageButton.CommandParameterProperty, new Binding("BindingContext", source: grdCartao));

                // The delete stack spans both text rows in the last column, with the caption under
                // the button.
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

                // The divider spans all three columns in the one-unit row.
                grdCartao.Children.Add(new Xamarin.Forms.Shapes.Line
                {
                    HorizontalOptions = LayoutOptions.Fill,
                    BackgroundColor = Color.Black
                }, 0, 3, 2, 3);

                return grdCartao;
            });
            #endregion
        }
    }
}
