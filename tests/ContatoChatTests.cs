/*
 * Exercises the contact list and the chat page. Atual returns the page in front, unwrapping the
 * current tab when it is a NavigationPage, and Lista is the first ListView found by walking that
 * page's logical tree. Requests the app sends to the device (calls, links, e-mails) are recorded
 * as "[aparelho]" lines in aparelho. Pedidos extracts those lines in the order they were made, so
 * the tests compare exact sequences.
 */
using System.Collections.Generic;
using System.Linq;
using System.Text.Json.Nodes;
using System.Text.RegularExpressions;
using Associado.LanteTro.Pages;
using Associado.LanteTro.ViewModels;
using S4EMobile.Planos.Associado;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Headless;
using Xunit;

namespace Associado.LanteTro.Tests
{
    public class ContatoChatTests : TesteApp
    {
        /// <summary>
        /// Also works on tabs that are not wrapped in a NavigationPage, unlike the other helpers
        /// that cast directly.
        /// </summary>
        Page Atual => ((TabbedPage)Application.Current.MainPage).CurrentPage is NavigationPage np ? np.CurrentPage : ((TabbedPage)Application.Current.MainPage).CurrentPage;

        /// <summary>
        /// Prepend puts the element before its descendants, which gives the same pre-order as the
        /// walk in the card tests.
        /// </summary>
        static IEnumerable<Element> Todos(Element e) => ((IElementController)e).LogicalChildren.SelectMany(Todos).Prepend(e);

        ListView Lista => Todos(Atual).OfType<ListView>().First();

        /// <summary>
        /// Splitting on '\n' can leave a trailing \r, which Trim removes before comparison.
        /// </summary>
        string[] Pedidos() => aparelho.ToString().Split('\n').Where(l => l.StartsWith("[aparelho]")).Select(l => l.Trim()).ToArray();

        /// <summary>All contacts with icon and caption, titled from the menu; each type opens dialer, WhatsApp or e-mail and the selection clears.</summary>
        [Fact]
        public void FaleConoscoAbreCadaTipoNoAparelho()
        {
            Entrar();
            // The title is changed after sign-in and before the page opens, so the page must read
            // it when it opens.
            BaseApp.configuracoes.aplicacao.menu.itens.First(i => i.Tipo == typeof(PagContatoLanteTro)).Titulo = "Central de Contato";
            Tocar("ic_contato");
            Assert.StartsWith("Central de Contato", Tela);
            Assert.Contains("Ouvidoria | Ligação gratuita", Tela);
            // Reads the first Image file name of each cell, in list order, to check the icon for
            // each contact type.
            var icones = ((ITemplatedItemsView<Cell>)Lista).TemplatedItems.Select(c => ((FileImageSource)Todos(((ViewCell)c).View).OfType<Image>().First().Source).File);
            Assert.Equal(new[] { "fone", "fone", "whatsapp", "whatsapp", "email" }, icones);
            // Partial texts such as "0800" or "atendimento@" are enough to hit the full entry.
            // After each tap the selection must be cleared.
            foreach (var texto in new[] { "(11) 3333-0000", "0800", "(11) 99999-0000", "(11) 98888-0000", "atendimento@" })
            {
                Tocar(texto);
                Assert.Null(Lista.SelectedItem);
            }
            // WhatsApp numbers become wa.me links with 55 and digits only; for example, (11)
            // 99999-0000 becomes 5511999990000.
            Assert.Equal(new[] { "[aparelho] liga (11) 3333-0000", "[aparelho] liga 0800 000 0000", "[aparelho] abre https://wa.me/5511999990000",
                "[aparelho] abre https://wa.me/5511988880000", "[aparelho] e-mail para atendimento@plano-exemplo.example" }, Pedidos());
        }

        /// <summary>The WhatsApp icon lists only type 10; numbers get 55 once, whatever their format; a broken contact is an alert.</summary>
        [Fact]
        public void WhatsappFiltradoNormalizaPara55EFalhaAlerta()
        {
            // Four contacts: a type-10 entry with no DescricaoContato, two type-10 numbers that
            // already carry 55 in different notations, and a type-11 number that the WhatsApp list
            // must omit.
            Dados(d => d["contatos"] = JsonNode.Parse("""
                [{"TipoContato":10,"Legenda":"Quebrado"},{"TipoContato":10,"DescricaoContato":"+55 (21) 3333-4444","Legenda":"Rio"},
                 {"TipoContato":10,"DescricaoContato":" 55 11 9.8888-7777","Legenda":"SP"},{"TipoContato":11,"DescricaoContato":"(31) 97777-6666","Legenda":"BH"}]
                """));
            Entrar();
            Tocar("whatsapp");
            Assert.DoesNotContain("(31) 97777-6666", Tela);
            // "+55 (21) 3333-4444" becomes 552133334444 and " 55 11 9.8888-7777" becomes
            // 5511988887777; 55 is not added a second time.
            Tocar("+55 (21)");
            Tocar("55 11");
            Assert.Equal(new[] { "[aparelho] abre https://wa.me/552133334444", "[aparelho] abre https://wa.me/5511988887777" }, Pedidos());
            // The broken contact shows no number to tap by, so it is tapped through its on-screen
            // index.
            Telefone.Executar("tap 1");
            Assert.Contains("Erro", Tela);
            Tocar("OK");
            Assert.Null(Lista.SelectedItem);
        }

        /// <summary>The chat opens on the conversation so far; a message shows it and the reply with times, clears the field and scrolls; an empty one sends nothing.</summary>
        [Fact]
        public void ChatRespondeRolaEIgnoraMensagemVazia()
        {
            Entrar();
            Tocar("AIDÊ");
            // The stored conversation is shown when the page opens, for example the line "Oi | Oi
            // | 09:30".
            Assert.Contains("Oi | Oi | 09:30", Tela);
            var vm = (ChatLanteTroViewModel)Atual.BindingContext;
            object rolou = null;
            // Records the item the list is asked to scroll to, so the test can check it is the
            // newest message.
            Lista.ScrollToRequested += (s, e) => rolou = ((ITemplatedItemsListScrollToRequestedEventArgs)e).Item;

            Digitar("(vazio)", "Quero um DENTISTA");
            Tocar("baseline_send");
            var tela = Tela;
            Assert.Matches(@"Quero um DENTISTA \| Quero um DENTISTA \| \d\d:\d\d", tela);
            Assert.Matches(@"Para encontrar um dentista, use o menu Rede Credenciada\. \| .* \| \d\d:\d\d", tela);
            Assert.Contains("(vazio)", tela);
            // Indexing from the end: the user's message is second to last and the reply is last.
            Assert.True(vm.Mensagens[^2].remetente && vm.Mensagens[^1].destinatario);
            Assert.Same(vm.Mensagens.Last(), rolou);

            // Sending with the field empty adds nothing: the count stays at 4 both in the view
            // model and in the stored conversation.
            Tocar("baseline_send");
            Assert.Equal(4, vm.Mensagens.Count);
            Assert.Equal(4, LerDados()["conversas"][0]["mensagens"].AsArray().Count);
        }
    }
}
