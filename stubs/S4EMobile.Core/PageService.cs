// Stand-in for the S4EMobile framework (plan operator's own library): page navigation service.
using System.Linq;
using System.Threading.Tasks;
using Rg.Plugins.Popup.Pages;
using Rg.Plugins.Popup.Services;
using Xamarin.Forms;

namespace S4EMobile.Core
{
    public class PageService
    {
        static INavigation Navegacao
        {
            get
            {
                var pagina = Application.Current.MainPage;
                var modal = pagina.Navigation.ModalStack.LastOrDefault();
                if (modal != null)
                    return modal.Navigation;
                if (pagina is FlyoutPage flyout)
                    pagina = flyout.Detail;
                if (pagina is TabbedPage abas && abas.CurrentPage != null)
                    pagina = abas.CurrentPage;
                return pagina.Navigation;
            }
        }

        public Task PushAsync(Page page)
        {
            return Navegacao.PushAsync(page);
        }

        public Task PushPopupAsync(Page page)
        {
            if (page is PopupPage popup)
                return PopupNavigation.Instance.PushAsync(popup);
            return Navegacao.PushModalAsync(page);
        }
    }
}
