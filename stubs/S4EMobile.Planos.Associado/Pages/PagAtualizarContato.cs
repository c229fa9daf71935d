// Stand-in for the S4EMobile framework (plan operator's own library): popup asking the member to update the contact data.
using Rg.Plugins.Popup.Pages;
using Rg.Plugins.Popup.Services;
using Xamarin.Forms;

namespace S4EMobile.Associado.Pages
{
    public class PagAtualizarContato : PopupPage
    {
        public PagAtualizarContato()
        {
            Title = "Atualizar Contato";
            var fechar = new Button { Text = "Fechar" };
            fechar.Clicked += async (s, e) => await PopupNavigation.Instance.PopAsync();
            Content = new StackLayout
            {
                Padding = 20,
                Children = { new Label { Text = "Por favor, atualize seus dados de contato (e-mail, telefone e celular)." }, fechar }
            };
        }
    }
}
