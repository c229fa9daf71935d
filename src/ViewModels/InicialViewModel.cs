/*
 * Fills the home screen. Each loader method sets one area and its visibility flag: social links,
 * WhatsApp icon, banner carousel and unread-notification badge. A failure hides that area instead
 * of raising an alert. The contact command opens either the configured contact page or a contact
 * page for a single type. Navigation and alerts go through the pagina reference, which must be set
 * before the command runs.
 */
using Associado.LanteTro.Pages;
using S4EMobile.Associado.Apis;
using S4EMobile.Core.Models;
using S4EMobile.Core.VIewModels;
using S4EMobile.Planos.Associado;
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Input;
using Xamarin.Forms;

namespace Associado.LanteTro.ViewModels
{
    public class InicialViewModel : BaseViewModel
    {
        private string nome;
        public string Nome { get => nome; set { nome = value; OnPropertyChanged(); } }

        private string codigo;
        public string Codigo { get => codigo; set { codigo = value; OnPropertyChanged(); } }

        private bool instagram, facebook, twitter, linkedin, exibirIconeWhatsapp, isCarrossel, isNotificacao, contador;
        public bool Instagram { get => instagram; set { instagram = value; OnPropertyChanged(); } }
        public bool Facebook { get => facebook; set { facebook = value; OnPropertyChanged(); } }
        public bool Twitter { get => twitter; set { twitter = value; OnPropertyChanged(); } }
        public bool Linkedin { get => linkedin; set { linkedin = value; OnPropertyChanged(); } }
        public bool ExibirIconeWhatsapp { get => exibirIconeWhatsapp; set { exibirIconeWhatsapp = value; OnPropertyChanged(); } }
        public bool IsCarrossel { get => isCarrossel; set { isCarrossel = value; OnPropertyChanged(); } }
        public bool IsNotificacao { get => isNotificacao; set { isNotificacao = value; OnPropertyChanged(); } }
        public bool Contador { get => contador; set { contador = value; OnPropertyChanged(); } }

        private string quantidadeNotificacao;
        public string QuantidadeNotificacao { get => quantidadeNotificacao; set { quantidadeNotificacao = value; OnPropertyChanged(); } }

        private ObservableCollection<Banner> views = new ObservableCollection<Banner>();
        public ObservableCollection<Banner> Views { get => views; set { views = value; OnPropertyChanged(); } }

        private Banner selectedItem;
        public Banner SelectedItem { get => selectedItem; set { selectedItem = value; OnPropertyChanged(); } }

        // Sem parâmetro abre o Fale Conosco configurado; com um tipo ("10") abre só os contatos daquele tipo.
        public ICommand AbrirFaleConosco { get; }

        public InicialViewModel()
        {
            AbrirFaleConosco = new Command<string>(AbrirContatos);
        }

        private async void AbrirContatos(string tipo)
        {
            try
            {
                // A null or empty parameter creates the configured contact page type by
                // reflection. Otherwise the parameter is parsed as an int, so "10" opens
                // PagContatoLanteTro(10). A non-numeric value makes int.Parse throw, and the alert
                // shows its message.
                Page page = string.IsNullOrEmpty(tipo) ? (Page)Activator.CreateInstance(BaseApp.configuracoes.pagContato) : new PagContatoLanteTro(int.Parse(tipo));
                await pagina.Navigation.PushAsync(page);
            }
            catch (Exception ex)
            {
                await pagina.DisplayAlert("Erro", ex.Message, "OK");
            }
        }

        public void ConfiguraSociais()
        {
            var config = BaseApp.configuracoes.ConfigApp;
            // Each icon shows only when its configured link is neither null nor empty.
            Instagram = !string.IsNullOrEmpty(config.instagram);
            Facebook = !string.IsNullOrEmpty(config.facebook);
            Twitter = !string.IsNullOrEmpty(config.twitter);
            Linkedin = !string.IsNullOrEmpty(config.linkedin);
        }

        public async void BuscaContatos()
        {
            try
            {
                var contatos = await new APIContato().Contato();
                // Shows the icon only if some contact has TipoContato 10; any failure hides it.
                ExibirIconeWhatsapp = contatos.Any(obj => obj.TipoContato == 10);
            }
            catch (Exception)
            {
                ExibirIconeWhatsapp = false;
            }
        }

        public async void CarregaImagens()
        {
            try
            {
                Views = new ObservableCollection<Banner>(await new APIBanner().Banners());
                // The carousel shows only when there is at least one banner; an error also hides
                // it.
                IsCarrossel = Views.Count > 0;
            }
            catch (Exception)
            {
                IsCarrossel = false;
            }
        }

        public async void ContadorNotifi()
        {
            try
            {
                // Counts notifications whose lida flag is false. For example, 5 returned with 2
                // read gives "3" and Contador true. Zero unread keeps the badge hidden but still
                // sets IsNotificacao.
                int quantidade = (await new APINotificacao().Notificacoes()).Count(obj => !obj.lida);
                QuantidadeNotificacao = quantidade.ToString();
                Contador = quantidade > 0;
                IsNotificacao = true;
            }
            catch (Exception)
            {
                // On failure only Contador is reset; IsNotificacao and QuantidadeNotificacao keep
                // their earlier values.
                Contador = false;
            }
        }
    }
}
