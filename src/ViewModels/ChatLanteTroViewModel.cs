/*
 * Runs a chat screen. The constructor starts loading the conversation into Mensagens, and the send
 * command adds the user's text at once and then the API's reply to the same list.
 */
using S4EMobile.Associado.Apis;
using S4EMobile.Core.Models;
using S4EMobile.Core.VIewModels;
using System;
using System.Collections.ObjectModel;
using System.Windows.Input;
using Xamarin.Forms;

namespace Associado.LanteTro.ViewModels
{
    public class ChatLanteTroViewModel : BaseViewModel
    {
        public bool AutoScroll { get; set; }

        public ObservableCollection<MensagemChat> Mensagens { get; } = new ObservableCollection<MensagemChat>();

        private string mensagem;
        public string Mensagem { get => mensagem; set { mensagem = value; OnPropertyChanged(); } }

        public ICommand EnviarMensagem { get; }

        public ChatLanteTroViewModel()
        {
            EnviarMensagem = new Command(OnEnviarMensagem);
            // Fire-and-forget: the constructor returns before the history arrives, and messages
            // are added once the await completes.
            CarregaConversa();
        }

        private async void CarregaConversa()
        {
            try
            {
                // Any failure here is swallowed; the list keeps whatever it had and no alert is
                // shown.
                foreach (var item in await new APIChat().Conversa())
                    Mensagens.Add(item);
            }
            catch (Exception)
            {
            }
        }

        private async void OnEnviarMensagem()
        {
            // An empty message sends nothing.
            if (string.IsNullOrWhiteSpace(Mensagem))
                return;

            try
            {
                ExibirCaixaProcessamento();
                var texto = Mensagem.Trim();
                // The entry is cleared before the request. The local copy is added first, so it
                // appears even if the reply fails.
                Mensagem = string.Empty;
                Mensagens.Add(new MensagemChat { remetente = true, textoFormatado = texto, data = DateTime.Now });
                Mensagens.Add(await new APIChat().EnviarMensagem(texto));
                AutoScroll = true;
            }
            catch (Exception ex)
            {
                await pagina.DisplayAlert("Erro", ex.Message, "OK");
            }
            finally
            {
                OcultarCaixaProcessamento();
            }
        }
    }
}
