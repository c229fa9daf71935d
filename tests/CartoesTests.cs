using System.Collections.Generic;
using System.Linq;
using System.Text.Json.Nodes;
using System.Text.RegularExpressions;
using Xamarin.Forms;
using Xamarin.Forms.Shapes;
using Xunit;

namespace Associado.LanteTro.Tests
{
    public class CartoesTests : TesteApp
    {
        /// <summary>
        /// Pre-order walk over logical children: the element itself comes first, then each child's
        /// subtree in order, so First and Single on the result meet outer elements before inner
        /// ones.
        /// </summary>
        static IEnumerable<Element> Todos(Element e) => new[] { e }.Concat(((IElementController)e).LogicalChildren.SelectMany(Todos));

        /// <summary>
        /// Casts the main page to TabbedPage and its current tab to NavigationPage; both casts
        /// throw before sign-in or on a tab that is not a NavigationPage.
        /// </summary>
        IEnumerable<Element> NaPagina => Todos(((NavigationPage)((TabbedPage)Application.Current.MainPage).CurrentPage).CurrentPage);

        /// <summary>
        /// The order matters: sign in, open the Financeiro menu, then pick Cartões inside it.
        /// </summary>
        void AbrirCartoes()
        {
            Entrar();
            Tocar("Financeiro  ");
            Tocar("Cartões");
        }

        /// <summary>
        /// Takes the first screen line ending in "[n] trash", tolerating a trailing \r, and sends
        /// "tap n" to the headless phone; for example, a line ending "[3] trash" becomes "tap 3".
        /// </summary>
        void Excluir() => Xamarin.Forms.Platform.Headless.Telefone.Executar("tap " + Regex.Match(Tela, @"\[(\d+)\] trash\r?$", RegexOptions.Multiline).Groups[1].Value);

        /// <summary>
        /// A selected tab has a bold label in #D6405E and a Line of the same colour in the label's
        /// parent Grid. An unselected tab has a gray, regular label and a transparent Line. Single
        /// throws if that Grid holds zero Lines or more than one.
        /// </summary>
        void Aba(string texto, bool selecionada)
        {
            var rotulo = NaPagina.OfType<Label>().First(l => l.Text == texto);
            Assert.Equal(selecionada ? FontAttributes.Bold : FontAttributes.None, rotulo.FontAttributes);
            Assert.Equal(selecionada ? Color.FromHex("#D6405E") : Color.Gray, rotulo.TextColor);
            Assert.Equal(selecionada ? Color.FromHex("#D6405E") : Color.Transparent, ((Grid)rotulo.Parent).Children.OfType<Line>().Single().BackgroundColor);
        }

        /// <summary>Recurring tab shows the registered card; the device tab lists the phone's cards and EXCLUIR removes one.</summary>
        [Fact]
        public void ListaAlternaAbasERemoveCartaoDoDispositivo()
        {
            // Seeds one device card (Mastercard, ending 8888) before the app starts, so it can be
            // told apart from the recurring card ending 1111 expected on the first tab.
            Xamarin.Essentials.Preferences.Set("cartoes", "[{\"Id\":\"a\",\"cartao\":{\"Numero\":\"5555666677778888\",\"Nome\":\"FULANO SILVA\",\"Validade\":\"0830\",\"Bandeira\":\"Mastercard\"}}]");
            AbrirCartoes();
            // Screen lines may end in \r\n, so carriage returns are dropped before matching the
            // masked number and the expiry on consecutive lines.
            Assert.Contains("**** **** **** 1111\n12/29", Tela.Replace("\r", ""));
            Assert.Contains("Substituir cartão", Tela);
            Assert.DoesNotContain("Adicionar Cartão", Tela);
            // The device card must not appear on the recurring tab.
            Assert.DoesNotContain("FULANO SILVA", Tela);
            Assert.Contains(NaPagina.OfType<Image>(), i => i.IsVisible && (i.Source as FileImageSource)?.File == "visa_logo");
            Aba("RECORRENTE", true);
            Aba("SALVOS NO DISPOSITIVO", false);
            Tocar("SALVOS NO DISPOSITIVO");
            Aba("RECORRENTE", false);
            Aba("SALVOS NO DISPOSITIVO", true);
            // A device row puts the logo, name, trash icon, EXCLUIR and the masked number on one
            // screen line, separated by " | ".
            Assert.Contains("mastercard_logo | FULANO SILVA | trash | EXCLUIR | **** **** **** 8888", Tela);
            Assert.DoesNotContain("Substituir cartão", Tela);
            Excluir();
            Assert.DoesNotContain("FULANO SILVA", Tela);
            // After deletion the stored list is the literal empty JSON array, not a missing key.
            Assert.Equal("[]", Xamarin.Essentials.Preferences.Get("cartoes", null));
            Tocar("RECORRENTE");
            Aba("RECORRENTE", true);
        }

        /// <summary>Registration: brand check on leaving the number (a failed check is an alert), each validation alert, then the card is saved and listed.</summary>
        [Fact]
        public void CadastroVerificaBandeiraEValida()
        {
            // An empty recurring list makes the page offer "Adicionar Cartão" instead of
            // "Substituir cartão".
            Dados(d => d["cartoesRecorrentes"] = new JsonArray());
            AbrirCartoes();
            Tocar("Adicionar Cartão");
            // Saving an empty form stops at the first failing field, so the alerts below come in
            // field order: number, name, expiry, CVV.
            Tocar("Salvar");
            Alerta("Por favor, preencha o número do cartão corretamente.");
            // Leaving the number field runs the brand check. For 9999888877776666 the check fails,
            // showing "Cartão inválido" inline and a red frame border, and the form still moves on
            // to the name check.
            Digitar("(NÚMERO DO CARTÃO)", "9999888877776666");
            Assert.Contains("Cartão inválido", Tela);
            Assert.Equal(Color.Red, NaPagina.OfType<Frame>().Single().BorderColor);
            Tocar("Salvar");
            Alerta("Por favor, preencha o nome impresso no cartão.");
            Digitar("(NOME IMPRESSO NO CARTÃO)", "fulano silva");
            // "1330" gives month 13, which fails MM/AA. The field is then found by its formatted
            // text "13/30" and retyped as 0130.
            Digitar("(MM/AA)", "1330");
            Tocar("Salvar");
            Alerta("formato MM/AA");
            Digitar("13/30", "0130");
            Tocar("Salvar");
            Alerta("Por favor, preencha o código de segurança.");
            Digitar("(CVV)", "123");
            Tocar("Salvar");
            // Once every field is filled, the earlier brand failure surfaces as an alert on save.
            Alerta("Cartão inválido.");
            // Within SemServidor, the brand check of a new number ends in an alert mentioning
            // JSON.
            SemServidor(() =>
            {
                Digitar("9999 8888 7777 6666", "4111111111111111");
                Alerta("JSON");
            });
            // The field is addressed by its grouped display "4111 1111 1111 1111".
            // 5105105105105100 passes the brand check as Mastercard and clears the inline error.
            Digitar("4111 1111 1111 1111", "5105105105105100");
            Assert.DoesNotContain("Cartão inválido", Tela);
            Assert.Contains(NaPagina.OfType<Image>(), i => (i.Source as FileImageSource)?.File == "mastercard_logo");
            Tocar("Salvar");
            Alerta("Cartão cadastrado com sucesso.");
            // Expiry 0130 is listed as 01/30, and only the last four digits, 5100, stay unmasked.
            Assert.Contains("**** **** **** 5100\n01/30", Tela.Replace("\r", ""));
            var cartao = LerDados()["cartoesRecorrentes"][0]["cartao"];
            // The name typed in lower case is stored upper-cased, and the full number, CVV and
            // brand are all kept.
            Assert.Equal("5105105105105100|FULANO SILVA|0130|123|Mastercard", $"{cartao["Numero"]}|{cartao["Nome"]}|{cartao["Validade"]}|{cartao["CodigoSeguranca"]}|{cartao["Bandeira"]}");
        }

        /// <summary>Recurring edit: masked fields clear on focus, name/expiry/brand are checked (a failed brand check is an alert), then the card is replaced.</summary>
        [Fact]
        public void EdicaoRecorrenteValidaEAltera()
        {
            AbrirCartoes();
            // The edit form opens filled from the recurring card: masked number, name "FULANO E
            // SILVA" and expiry 12/29.
            Tocar("Substituir cartão");
            Assert.Contains("**** **** **** 1111", Tela);
            Digitar("FULANO E SILVA", "");
            Tocar("Alterar");
            Alerta("Por favor, preencha o nome impresso no cartão.");
            Digitar("(NOME IMPRESSO NO CARTÃO)", "novo nome");
            // "07" alone is an incomplete expiry and fails MM/AA; it is then completed to 0731.
            Digitar("12/29", "07");
            Tocar("Alterar");
            Alerta("formato MM/AA");
            Digitar("07", "0731");
            // Tapping the masked number or the masked CVV clears it, so its placeholder shows
            // again.
            Tocar("**** **** **** 1111");
            Assert.Contains("(NÚMERO DO CARTÃO)", Tela);
            Tocar("***");
            Assert.Contains("(CVV)", Tela);
            Tocar("Alterar");
            Alerta("Por favor, preencha o número do cartão corretamente.");
            Digitar("(NÚMERO DO CARTÃO)", "9999888877776666");
            Assert.Contains("Cartão inválido", Tela);
            Tocar("Alterar");
            // In the edit flow, alerts are dismissed with an "Ok" button given explicitly to
            // Alerta.
            Alerta("Cartão inválido.", "Ok");
            SemServidor(() =>
            {
                Digitar("9999 8888 7777 6666", "4111111111111111");
                Alerta("JSON", "Ok");
            });
            Digitar("4111 1111 1111 1111", "5105105105105100");
            Tocar("Alterar");
            Alerta("Cartão alterado com sucesso.", "Ok");
            // Expiry 0731 is listed as 07/31.
            Assert.Contains("**** **** **** 5100\n07/31", Tela.Replace("\r", ""));
            var cartao = LerDados()["cartoesRecorrentes"][0]["cartao"];
            // The name is stored upper-cased as NOVO NOME; the CVV is not part of this comparison.
            Assert.Equal("5105105105105100|NOVO NOME|0731|Mastercard", $"{cartao["Numero"]}|{cartao["Nome"]}|{cartao["Validade"]}|{cartao["Bandeira"]}");
        }

        /// <summary>Plan without recurring card: plain list; add a device card (checks), edit it by tapping, delete it.</summary>
        [Fact]
        public void CartaoDoDispositivoIncluiAlteraExclui()
        {
            // With no plans for a recurring card, the page shows only the device list and no tab
            // headers.
            Dados(d => d["planosCartaoRecorrente"] = new JsonArray());
            AbrirCartoes();
            Assert.DoesNotContain("RECORRENTE", Tela);
            Tocar("Adicionar Cartão");
            Assert.StartsWith("Incluir cartão", Tela);
            // In this form an unrecognised brand blocks saving with the number alert. In the
            // recurring form, the same number let validation move on to the name.
            Digitar("(NÚMERO DO CARTÃO)", "9999888877776666");
            Tocar("Salvar");
            Alerta("Por favor, preencha o número do cartão corretamente.");
            Digitar("9999 8888 7777 6666", "5555666677778888");
            Digitar("(NOME IMPRESSO NO CARTÃO)", "fulano silva");
            Digitar("(MM/AA)", "1330");
            Tocar("Salvar");
            Alerta("formato MM/AA");
            Digitar("13/30", "0830");
            Tocar("Salvar");
            Assert.Contains("mastercard_logo | FULANO SILVA | trash | EXCLUIR | **** **** **** 8888", Tela);
            // Tapping a row's name opens that card for editing, showing the number grouped in
            // fours and the expiry as 08/30.
            Tocar("FULANO SILVA");
            Assert.StartsWith("Alterar Dados do Cartão", Tela);
            Assert.Contains("5555 6666 7777 8888", Tela);
            Assert.Contains("08/30", Tela);
            Digitar("FULANO SILVA", "outro nome");
            Tocar("Salvar");
            Assert.Contains("OUTRO NOME", Tela);
            Assert.DoesNotContain("FULANO SILVA", Tela);
            // Editing replaces the stored entry instead of appending one, so the list still holds
            // exactly one card.
            Assert.Single(JsonNode.Parse(Xamarin.Essentials.Preferences.Get("cartoes", null)).AsArray());
            Excluir();
            Assert.DoesNotContain("OUTRO NOME", Tela);
            Assert.Equal("[]", Xamarin.Essentials.Preferences.Get("cartoes", null));
        }
    }
}
