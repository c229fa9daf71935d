// Stand-in for the S4EMobile framework (plan operator's own library): popup asking where to look for clinics.
using System;
using Rg.Plugins.Popup.Pages;
using Rg.Plugins.Popup.Services;
using Xamarin.Forms;

namespace S4EMobile.Associado.Pages
{
    public class DesejoClinicasPage : PopupPage
    {
        // Sender is the chosen bool: true = other places (state/city pickers), false = near me.
        public event EventHandler ModalHandler;

        public DesejoClinicasPage()
        {
            Title = "Desejo clínica";
            Content = new StackLayout
            {
                Padding = 20,
                Children = { new Label { Text = "Desejo clínica:" }, Opcao("Próximas a mim", false), Opcao("Outros locais", true) }
            };
        }

        Button Opcao(string texto, bool outrosLocais)
        {
            var botao = new Button { Text = texto };
            botao.Clicked += async (s, e) =>
            {
                await PopupNavigation.Instance.PopAsync();
                ModalHandler?.Invoke(outrosLocais, EventArgs.Empty);
            };
            return botao;
        }
    }
}
