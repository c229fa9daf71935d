// Stand-in for the S4EMobile framework (plan operator's own library): the finance menu (invoices and, when offered, cards).
using System;
using S4EMobile.Planos.Associado;
using Xamarin.Forms;

namespace S4EMobile.Associado.Pages
{
    public class PagFaturasSelecionaMenu : ContentPage
    {
        public PagFaturasSelecionaMenu(bool exibeCartao)
        {
            Title = "Financeiro";
            var faturas = new Button { Text = "Faturas" };
            faturas.Clicked += async (s, e) => await Navigation.PushAsync(new PagFaturas());
            var pilha = new StackLayout { Padding = 10, Children = { faturas } };
            if (exibeCartao)
            {
                var cartoes = new Button { Text = "Cartões" };
                cartoes.Clicked += async (s, e) => await Navigation.PushAsync((Page)Activator.CreateInstance(BaseApp.configuracoes.pagCartoesUsuario));
                pilha.Children.Add(cartoes);
            }
            Content = pilha;
        }
    }
}
