using S4EMobile.Core.Models;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Associado.LanteTro.Pages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PagEditarDependente : ContentPage
    {
        /// <summary>
        /// The only constructor, so every caller opening this page must supply a Dependente.
        /// </summary>
        public PagEditarDependente(Dependente dependente)
        {
        }
    }
}
