/*
 * Chat page that scrolls its message list to the last message once, using an AutoScroll flag
 * shared with the view model taken from the XAML binding context.
 */
using System.Linq;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Associado.LanteTro.Pages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PagChatLanteTro : ContentPage
    {
        ViewModels.ChatLanteTroViewModel paginaViewModel;

        public PagChatLanteTro()
        {
            InitializeComponent();
            // The cast needs the XAML to have set BindingContext to a ChatLanteTroViewModel before
            // this line.
            paginaViewModel = (ViewModels.ChatLanteTroViewModel)this.BindingContext;
            paginaViewModel.pagina = this;
            paginaViewModel.AutoScroll = true;
        }

        private void ListView_ItemAppearing(object sender, ItemVisibilityEventArgs e)
        {
            // With 5 messages, only items at index 0 to 3 trigger the scroll; then the flag is
            // cleared, so it happens once.
            if (paginaViewModel.AutoScroll && e.ItemIndex < paginaViewModel.Mensagens.Count-1)
            {
                ((ListView)sender).ScrollTo(paginaViewModel.Mensagens.LastOrDefault(), ScrollToPosition.End, true);
                paginaViewModel.AutoScroll = false;
            }
        }

        private void ListView_ItemDisappearing(object sender, ItemVisibilityEventArgs e)
        {
            // Once the last message leaves view, the list stops scrolling on its own.
            if (e.Item == paginaViewModel.Mensagens.LastOrDefault())
            {
                paginaViewModel.AutoScroll = false;
            }
        }
    }
}
