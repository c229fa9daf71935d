// Stand-in for the S4EMobile framework (plan operator's own library): the signed-in member's notifications.
using System;
using S4EMobile.Associado.Apis;
using Xamarin.Forms;

namespace S4EMobile.Associado.Pages
{
    public class PagNotificacao : ContentPage
    {
        readonly ListView lista;

        public PagNotificacao()
        {
            Title = "Notificações";
            lista = new ListView
            {
                HasUnevenRows = true,
                ItemTemplate = new DataTemplate(() =>
                {
                    var titulo = new Label { FontAttributes = FontAttributes.Bold };
                    titulo.SetBinding(Label.TextProperty, "titulo");
                    var texto = new Label();
                    texto.SetBinding(Label.TextProperty, "texto");
                    return new ViewCell { View = new StackLayout { Padding = 10, Children = { titulo, texto } } };
                })
            };
            Content = lista;
            Carregar();
        }

        async void Carregar()
        {
            try
            {
                lista.ItemsSource = await new APINotificacao().Notificacoes();
            }
            catch (Exception ex)
            {
                await DisplayAlert("Erro", ex.Message, "OK");
            }
        }
    }
}
