namespace Associado.LanteTro.Pages
{
    /// <summary>
    /// The "Menu" tab: offers every menu item and opens it the same way the home grid does.
    /// </summary>
    public class PageMenuLanteTro : PagInicialLanteTro
    {
        public PageMenuLanteTro()
        {
            Title = "Menu";
        }
    }
}
