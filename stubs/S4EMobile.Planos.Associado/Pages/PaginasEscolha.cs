// Stand-in for the S4EMobile framework (plan operator's own library): the provider-network pickers (specialty, state, city, district).
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using S4EMobile.Associado.Apis;
using S4EMobile.Core.Models;
using Xamarin.Forms;

namespace S4EMobile.Associado.Pages
{
    public abstract class PaginaEscolha<T> : ContentPage
    {
        // Raised with the chosen item as sender before the page closes.
        public event EventHandler ModalHandler;

        readonly ListView lista;

        protected PaginaEscolha(string titulo, Func<Task<List<T>>> carregar)
        {
            Title = titulo;
            lista = new ListView
            {
                ItemTemplate = new DataTemplate(() =>
                {
                    var nome = new Label { Padding = 10 };
                    nome.SetBinding(Label.TextProperty, "Nome");
                    return new ViewCell { View = nome };
                })
            };
            lista.ItemSelected += async (s, e) =>
            {
                if (e.SelectedItem == null)
                {
                    return;
                }
                ModalHandler?.Invoke(e.SelectedItem, EventArgs.Empty);
                await Navigation.PopModalAsync();
            };
            Content = lista;
            Carregar(carregar);
        }

        async void Carregar(Func<Task<List<T>>> carregar)
        {
            try
            {
                lista.ItemsSource = await carregar();
            }
            catch (Exception ex)
            {
                await DisplayAlert("Erro", ex.Message, "OK");
            }
        }
    }

    public class EspecialidadePage : PaginaEscolha<Especialidade>
    {
        public EspecialidadePage() : base("Especialidade", () => new APIRedeAtendimento().Especialidades())
        {
        }
    }

    public class UfPage : PaginaEscolha<Uf>
    {
        public UfPage() : base("Estado", () => new APIRedeAtendimento().Ufs())
        {
        }
    }

    public class CidadePage : PaginaEscolha<Cidade>
    {
        public CidadePage(int ufId, int especialidadeId) : base("Cidade", () => new APIRedeAtendimento().Cidades(ufId, especialidadeId))
        {
        }
    }

    public class BairroPage : PaginaEscolha<Bairro>
    {
        public BairroPage(int cidadeId) : base("Bairro", () => new APIRedeAtendimento().Bairros(cidadeId))
        {
        }
    }
}
