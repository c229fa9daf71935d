// Stand-in for the S4EMobile framework (plan operator's own library): view model of the members list.
using System;
using System.Collections.ObjectModel;
using System.Windows.Input;
using S4EMobile.Associado.Apis;
using S4EMobile.Associado.Pages;
using S4EMobile.Core.Models;
using S4EMobile.Core.VIewModels;
using Xamarin.Forms;

namespace S4EMobile.Associado.ViewModels
{
    public class DependentesViewModel : BaseViewModel
    {
        public AcoesDependente Acao { get; set; }

        ObservableCollection<Dependente> itens;
        public ObservableCollection<Dependente> Itens
        {
            get => itens;
            set
            {
                itens = value;
                OnPropertyChanged();
            }
        }

        bool atualizandoItens;
        public bool AtualizandoItens
        {
            get => atualizandoItens;
            set
            {
                atualizandoItens = value;
                OnPropertyChanged();
            }
        }

        public ICommand AtualizarItens { get; }

        public DependentesViewModel()
        {
            AtualizarItens = new Command(() =>
            {
                AtualizandoItens = true;
                OnCarregarItens();
                AtualizandoItens = false;
            });
        }

        public virtual async void OnCarregarItens()
        {
            try
            {
                Itens = new ObservableCollection<Dependente>(await new APIAutenticacao().recuperarDependentes());
            }
            catch (Exception ex)
            {
                await pagina.DisplayAlert("Erro", ex.Message, "OK");
            }
        }
    }
}
