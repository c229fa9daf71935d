// Stand-in for the S4EMobile framework (plan operator's own library): view model of the contact list ("Fale Conosco").
using System;
using System.Collections.ObjectModel;
using System.Linq;
using S4EMobile.Associado.Apis;
using S4EMobile.Core.Models;
using S4EMobile.Core.VIewModels;

namespace S4EMobile.Associado.ViewModels
{
    public class ContatoViewModel : BaseViewModel
    {
        ObservableCollection<Contato> contatoCollection;
        public ObservableCollection<Contato> ContatoCollection
        {
            get => contatoCollection;
            set
            {
                contatoCollection = value;
                OnPropertyChanged();
            }
        }

        // The list takes taps only once it is loaded.
        bool click;
        public bool Click
        {
            get => click;
            set
            {
                click = value;
                OnPropertyChanged();
            }
        }

        // 0 = every type.
        public int TipoContatoFiltro { get; set; }

        public async void CarregaContatos()
        {
            try
            {
                Click = false;
                ExibirCaixaProcessamento();
                var contatos = await new APIContato().Contato();
                ContatoCollection = new ObservableCollection<Contato>(TipoContatoFiltro == 0 ? contatos : contatos.Where(c => c.TipoContato == TipoContatoFiltro));
            }
            catch (Exception ex)
            {
                await pagina.DisplayAlert("Erro", ex.Message, "OK");
            }
            finally
            {
                OcultarCaixaProcessamento();
                Click = true;
            }
        }
    }
}
