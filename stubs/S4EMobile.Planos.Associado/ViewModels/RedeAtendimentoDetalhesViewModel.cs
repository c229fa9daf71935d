// Stand-in for the S4EMobile framework (plan operator's own library): view model of a network provider's details.
using System.Collections.Generic;
using System.Linq;
using System.Windows.Input;
using S4EMobile.Associado.Pages;
using S4EMobile.Core.Models;
using S4EMobile.Core.VIewModels;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace S4EMobile.Associado.ViewModels
{
    public class RedeAtendimentoDetalhesViewModel : BaseViewModel
    {
        RedeAtendimento redeAtendimento;
        public RedeAtendimento RedeAtendimento
        {
            get => redeAtendimento;
            set
            {
                redeAtendimento = value;
                OnPropertyChanged();
                ExibirCnpj = !string.IsNullOrEmpty(value?.cnpj);
            }
        }

        bool exibirCnpj;
        public bool ExibirCnpj
        {
            get => exibirCnpj;
            set
            {
                exibirCnpj = value;
                OnPropertyChanged();
            }
        }

        public ICommand Ligar { get; }
        public ICommand VisualizarLocalizacao { get; }
        public ICommand Compartilhar { get; }
        public ICommand VisualizarDentistas { get; }
        public ICommand VisualizarProdutos { get; }

        public RedeAtendimentoDetalhesViewModel()
        {
            Ligar = new Command(() =>
            {
                var telefone = RedeAtendimento?.telefones?.FirstOrDefault();
                if (!string.IsNullOrEmpty(telefone))
                {
                    PhoneDialer.Open(telefone);
                }
            });
            VisualizarLocalizacao = new Command(async () => await Map.OpenAsync(RedeAtendimento.latitude, RedeAtendimento.longitude, new MapLaunchOptions { Name = RedeAtendimento.filial }));
            Compartilhar = new Command(async () => await Share.RequestAsync(new ShareTextRequest
            {
                Title = RedeAtendimento.filial,
                Text = $"{RedeAtendimento.filial} - {RedeAtendimento.endereco}, {RedeAtendimento.bairro}, {RedeAtendimento.municipio}/{RedeAtendimento.uf} - {RedeAtendimento.TelefonesFormatados}"
            }));
            VisualizarDentistas = new Command(async () => await pagina.Navigation.PushAsync(Lista("Corpo Clínico", RedeAtendimento.corpoClinico)));
            VisualizarProdutos = new Command(async () => await pagina.Navigation.PushAsync(Lista("Produtos Atendidos", RedeAtendimento.produtos)));
        }

        static Page Lista(string titulo, List<string> itens)
        {
            return new ContentPage { Title = titulo, Content = Rotulos.Pilha(itens ?? new List<string>()) };
        }
    }
}
