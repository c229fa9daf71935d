using S4EMobile.Associado.Extensions;
using S4EMobile.Associado.ViewModels;
using S4EMobile.Core.Auxiliar;
using S4EMobile.Core.Models;
using S4EMobile.Core.Extensions;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;


namespace Associado.LanteTro.Pages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PagDependenteLanteTro : ContentPage
    {
        /// <summary>
        /// Two constructors let callers open this page either with or without a dependent.
        /// </summary>
        public PagDependenteLanteTro()
        {
            
        }

        public PagDependenteLanteTro(Dependente dependente)
        {
        }
    }
}
