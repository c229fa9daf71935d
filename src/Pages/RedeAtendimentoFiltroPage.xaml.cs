/*
 * Lists service network entries and opens a detail page for the tapped one, then clears the
 * selection so the same entry can be tapped again.
 */
using S4EMobile.Associado.ViewModels;
using S4EMobile.Core.Models;
using System;
using System.Collections.Generic;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Associado.LanteTro.Pages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class RedeAtendimentoFiltroPage : ContentPage
    {
        public RedeAtendimentoFiltroPage(List<RedeAtendimento> redeAtendimento)
        {
            InitializeComponent();

            NavigationPage.SetBackButtonTitle(this, "");

            // The page stores no field of its own; the list and a true flag go only to the view
            // model.
            BindingContext = new RedeAtendimentoFiltroViewModel(redeAtendimento, true);
        }

        async void ListView_ItemSelected(object sender, SelectedItemChangedEventArgs e)
        {
            // Clearing the selection below raises this event again with null, which this check
            // skips.
            if (e.SelectedItem != null)
            {
                try
                {
                    var detailPage = new RedeAtendimentoDetalhesPage((RedeAtendimento)e.SelectedItem);

                    await Navigation.PushAsync(detailPage);
                }
                catch (Exception exception)
                {
                    // A failure while building or pushing the detail page shows as an alert
                    // instead of escaping this async void handler.
                    await DisplayAlert("Erro", exception.Message, "OK");
                }
                finally
                {
                    ((ListView)sender).SelectedItem = null;
                }
            }
        }
    }
}
