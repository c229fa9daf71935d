using Associado.LanteTro.ViewModels;
using S4EMobile.Core;
using S4EMobile.Core.Models;
using S4EMobile.Core.VIewModels;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;


namespace Associado.LanteTro.Pages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PagCartoesUsuario : ContentPage
    {
        private static DataTemplate CriarTemplateCartao()
        {
            // The factory runs once per row, so each row gets its own views.
            return new DataTemplate(() =>
            {
                var logo = new Image();
                // The path resolves to "cartao.ImagemLogo". nameof keeps the names in step with
                // renames, but the path is still only checked at runtime.
                logo.SetBinding(Image.SourceProperty, nameof(PagamentoCartaoCredito.cartao) + "." + nameof(CartaoDeCredito.ImagemLogo));

                var nome = new Label();
                nome.SetBinding(Label.TextProperty, nameof(PagamentoCartaoCredito.cartao) + "." + nameof(CartaoDeCredito.Nome));

                var numero = new Label();
                numero.SetBinding(Label.TextProperty, nameof(PagamentoCartaoCredito.cartao) + "." + nameof(CartaoDeCredito.NumeroOfuscado));

                var remover = new Button();
                // Each row's BindingContext is the card item, so the command is looked up on the
                // nearest ancestor whose BindingContext is a CartoesUsuarioViewModel. Without that
                // ancestor the binding resolves to nothing and the button does nothing.
                remover.SetBinding(Button.CommandProperty, new Binding(
                    nameof(CartoesUsuarioViewModel.RemoveCartao),
                    source: new RelativeBindingSource(RelativeBindingSourceMode.FindAncestorBindingContext, typeof(CartoesUsuarioViewModel))));

                return new StackLayout
                {
                    Children = { logo, nome, numero, remover }
                };
            });
        }
    }
}
