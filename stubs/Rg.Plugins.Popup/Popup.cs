// Stand-in for the Rg.Plugins.Popup plug-in: popup pages and their navigation stack, shown by the headless phone.
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace Rg.Plugins.Popup.Pages
{
    public class PopupPage : ContentPage
    {
    }
}

namespace Rg.Plugins.Popup.Services
{
    using Rg.Plugins.Popup.Pages;

    public class PopupNavigation
    {
        public static PopupNavigation Instance { get; } = new PopupNavigation();

        readonly List<PopupPage> pilha = new List<PopupPage>();

        public IReadOnlyList<PopupPage> PopupStack => pilha;

        /// <summary>
        /// The animate argument is ignored, and the page is only added to a list with its Parent
        /// set. The plug-in instead displays the popup over the current page.
        /// </summary>
        public Task PushAsync(PopupPage page, bool animate = true)
        {
            return NaTelaPrincipal(() =>
            {
                page.Parent = Application.Current;
                pilha.Add(page);
            });
        }

        public Task PopAsync(bool animate = true)
        {
            return NaTelaPrincipal(() =>
            {
                if (pilha.Count == 0)
                    throw new IndexOutOfRangeException("No Page in PopupStack");
                var page = pilha[pilha.Count - 1];
                pilha.RemoveAt(pilha.Count - 1);
                page.Parent = null;
            });
        }

        public Task PopAllAsync(bool animate = true)
        {
            return NaTelaPrincipal(() =>
            {
                foreach (var page in pilha)
                    page.Parent = null;
                pilha.Clear();
            });
        }

        static Task NaTelaPrincipal(Action acao)
        {
            var tcs = new TaskCompletionSource<bool>(TaskCreationOptions.RunContinuationsAsynchronously);
            Device.BeginInvokeOnMainThread(() =>
            {
                try
                {
                    acao();
                    tcs.SetResult(true);
                }
                catch (Exception ex)
                {
                    tcs.SetException(ex);
                }
            });
            return tcs.Task;
        }
    }
}
