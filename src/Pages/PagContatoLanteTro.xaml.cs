/*
 * Shows a contact list through a ContatoViewModel taken from the BindingContext that the XAML
 * sets, and acts on a tapped entry according to its TipoContato: it opens the dialer, a WhatsApp
 * link or an email composer. Both constructors take the title from the configured menu item whose
 * Tipo matches this page's type, then give the page to the view model and load contacts. The
 * second constructor applies a contact-type filter first.
 */
using S4EMobile.Associado.ViewModels;
using S4EMobile.Planos.Associado;
using System;
using System.Linq;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Associado.LanteTro.Pages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PagContatoLanteTro : ContentPage
    {
        ContatoViewModel contatoViewModel;
        public PagContatoLanteTro()
        {
            InitializeComponent();
            NavigationPage.SetBackButtonTitle(this, "");
            var title = BaseApp.configuracoes?.aplicacao?.menu?.itens?.FirstOrDefault(obj => obj.Tipo == this.GetType())?.Titulo;
            if (!string.IsNullOrEmpty(title))
                Title = title;
            // A null BindingContext makes the next line throw, and a context of another type makes
            // this cast throw.
            contatoViewModel = (ContatoViewModel)BindingContext;
            contatoViewModel.pagina = this;
            contatoViewModel.CarregaContatos();
        }
        public PagContatoLanteTro(int tipoContato)
        {
            InitializeComponent();
            var title = BaseApp.configuracoes?.aplicacao?.menu?.itens?.FirstOrDefault(obj => obj.Tipo == this.GetType())?.Titulo;
            if (!string.IsNullOrEmpty(title))
                Title = title;
            contatoViewModel = (ContatoViewModel)BindingContext;
            contatoViewModel.pagina = this;
            // Set before CarregaContatos so that the load can see the filter.
            contatoViewModel.TipoContatoFiltro = tipoContato;
            contatoViewModel.CarregaContatos();
        }

        async void Fone_Tapped(object sender, ItemTappedEventArgs e)
        {
            // The outer finally clears the selection after every tap, whether the action succeeded
            // or failed.
            try
            {
                try
                {
                    var fone = (sender as ListView).SelectedItem as S4EMobile.Core.Models.Contato;

                    // Types 8 and 1 pass the description to the dialer unchanged.
                    if (fone.TipoContato == 8 || fone.TipoContato == 1)
                        PhoneDialer.Open(fone.DescricaoContato);

                    if (fone.TipoContato == 10 || fone.TipoContato == 11)
                    {
                        string wApp = fone.DescricaoContato.Trim(' ');
                        // For example, "(11) 2345-6789" becomes "1123456789" and then
                        // "551123456789"; a "+55…" number only loses its plus.
                        wApp = wApp.Replace("(", "").Replace(")", "").Replace(".", "").Replace("-", "").Replace(" ", "");
                        if (wApp.StartsWith("+55"))
                            wApp = wApp.Replace("+", "");
                        else if (!wApp.StartsWith("55"))
                            wApp = "55" + wApp;
                        await Xamarin.Essentials.Launcher.OpenAsync("https://wa.me/" + wApp);
                    }
                    if (fone.TipoContato == 50)
                    {
                        // Email failures are swallowed here, so no alert appears for them.
                        try
                        {
                            await Xamarin.Essentials.Email.ComposeAsync(new EmailMessage
                            {
                                To = { fone.DescricaoContato },
                            });
                        }
                        catch (Exception)
                        {
                        }
                    }
                }
                catch (Exception ex)
                {
                    // Other failures, including a null or non-Contato selection, show their
                    // message.
                    await DisplayAlert("Erro", ex.Message, "OK");
                }
            }
            finally
            {
                (sender as ListView).SelectedItem = null;
            }
        }
    }
}
