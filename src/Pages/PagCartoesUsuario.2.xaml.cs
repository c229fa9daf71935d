using System;
using Associado.LanteTro.ViewModels;
using S4EMobile.Core.Models;
using Xamarin.Forms;

namespace Associado.LanteTro.Pages
{
    public partial class PagCartoesUsuario : ContentPage
    {
        /// <summary>
        /// Builds the row template for lvtCartoes: logo over two rows, name and masked number
        /// stacked in the middle, delete button on the right, and a separator line spanning all
        /// three columns.
        /// </summary>
        DataTemplate LoadDataTemplate()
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

                    // Spans rows 0 to 1 so the logo is centred against both the name and the
                    // number.
                    grid.Children.Add(cardImage, 0, 1, 0, 2);

                    var lblTitulo = new Label
                    {
                        VerticalOptions = LayoutOptions.Center,
                    };
                    lblTitulo.SetBinding(Label.TextProperty, "cartao.Nome");
                    // Dynamic resource lets a style change at runtime restyle existing rows.
                    lblTitulo.SetDynamicResource(Label.StyleProperty, "listViewCellLabel");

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
                    // The number is bound on the single span, so that span must exist at index 0
                    // before binding.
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
                    // The row's own BindingContext is the card item, which has no RemoveCartao;
                    // rebinding the button to the list view's context lets the command resolve on
                    // the page's view model.
                    trashButton.SetBinding(BindingContextProperty, new Binding("BindingContext", source: lvtCartoes));
                    // The grid keeps the card item as its context, so the parameter passed to
                    // RemoveCartao is the row's item even though the button's own context was
                    // replaced.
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

                    // Placed in the Auto-width column 2 and spanning both text rows, so the
                    // 55-unit button sets that column's width.
                    grid.Children.Add(layoutRightBtn, 2, 3, 0, 2);


                    var lineSimple = new Xamarin.Forms.Shapes.Line
                    {
                        HorizontalOptions = LayoutOptions.Fill,
                        BackgroundColor = Color.Black,
                    };
                    // Row 2 is fixed at 1 unit high, so this line acts as a one-unit divider under
                    // each card.
                    grid.Children.Add(lineSimple, 0, 3, 2, 3);

                    return grid;
                });
        }
    }
}
