/*
 * Covers member pages: the digital card, the member list that either lists members or jumps
 * straight to one, pull-to-refresh, the name, CPF and mother's-name masks, and editing a member's
 * contacts. Nav is the navigation of the current tab. Abrir pushes a page there and then lets the
 * headless phone process before the screen is read. Reentrar clears the signed-in member and signs
 * in again with other credentials, and Membro edits one entry of the beneficiarios data by id.
 */
using System.Linq;
using System.Text.Json.Nodes;
using Associado.LanteTro.Pages;
using S4EMobile.Associado.Pages;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Headless;
using Xunit;

namespace Associado.LanteTro.Tests
{
    public class DependentesTests : TesteApp
    {
        INavigation Nav => ((TabbedPage)Application.Current.MainPage).CurrentPage.Navigation;

        void Abrir(Page pagina)
        {
            // PushAsync is not awaited; Telefone.Processar follows so the pushed page is on screen
            // before assertions read Tela.
            Nav.PushAsync(pagina);
            Telefone.Processar();
        }

        void Reentrar(string cpf, string senha)
        {
            S4EMobile.Planos.Associado.BaseApp.usuarioLogado = null;
            Entrar(cpf, senha);
        }

        /// <summary>
        /// First throws if no beneficiary has the given id.
        /// </summary>
        void Membro(int id, System.Action<JsonNode> alterar) =>
            Dados(d => alterar(d["beneficiarios"].AsArray().First(b => (int)b["id"] == id)));

        /// <summary>The card shows the chosen member's four lines; an unknown member is an alert.</summary>
        [Fact]
        public void CarteiraMostraOMembroEscolhidoEDesconhecidoAlerta()
        {
            Entrar();
            Tocar("ic_carteira");
            Tocar("Ciclana");
            // The first five screen lines, trimmed, are the title, member code, name, plan and
            // company.
            Assert.Equal(new[] { "Carteira Digital", "102", "Ciclana Exemplo da Silva", "Plano Odonto Essencial", "Empresa Fictícia Exemplo Ltda" },
                Tela.Split('\n').Select(l => l.Trim()).Take(5));
            // Id 999 matches no beneficiary.
            Abrir(new PagCarteiraVirtual(999));
            Assert.Contains("Beneficiário não encontrado.", Tela);
            Tocar("OK");
        }

        /// <summary>Many members → list; one → straight to its page with the list gone; not responsible → own page; responsible spouse → list.</summary>
        [Fact]
        public void ListaOuPaginaDiretaConformeQuantidadeEResponsabilidade()
        {
            Entrar();
            Abrir(new PagDependentes(AcoesDependente.TOKEN));
            Tocar("Beltrana");
            Assert.Contains("Token de Atendimento", Tela);
            Assert.Contains("Código do beneficiário: 104", Tela);
            // Two pops, first the member page and then the list.
            Voltar();
            Voltar();

            // Moving members 102 to 104 to another associadoId leaves the titular as the only
            // member of the plan. Each action then opens the target page directly, and no list
            // page stays in the stack.
            Dados(d => { foreach (var b in d["beneficiarios"].AsArray().Where(b => (int)b["id"] is 102 or 103 or 104)) b["associadoId"] = 9; });
            foreach (var (acao, pagina) in new[] { (AcoesDependente.CARTEIRINHA, "Fulano Exemplo da Silva"), (AcoesDependente.TOKEN, "Código do beneficiário: 101"),
                (AcoesDependente.COBERTURA, "Beneficiário: Fulano") })
            {
                Abrir(new PagDependentes(acao));
                Assert.True(Tela.Contains(pagina), Tela);
                Assert.DoesNotContain(Nav.NavigationStack, p => p is PagDependentes);
                Voltar();
            }
            Abrir(new PagDependentes(AcoesDependente.RegraCarencia));
            Assert.Contains("Fulano E", Tela);

            // Member 33333333333 is not responsible, so the card action opens their own card, and
            // the stack holds just the root and that page.
            Reentrar("33333333333", "senha333");
            Voltar();
            Abrir(new PagDependentes(AcoesDependente.CARTEIRINHA));
            Assert.Contains("Beltrano Exemplo da Silva", Tela);
            Assert.Equal(2, Nav.NavigationStack.Count);

            // Once spouse 102 is marked responsible, signing in as that member shows the list
            // again.
            Membro(102, b => b["responsavel"] = true);
            Reentrar("22222222222", "senha222");
            Abrir(new PagDependentes(AcoesDependente.TOKEN));
            Assert.Contains("Beltrana E", Tela);
        }

        /// <summary>Pull to refresh reloads the list; an API failure is an alert and the list closes.</summary>
        [Fact]
        public void AtualizarRecarregaEFalhaFechaALista()
        {
            Entrar();
            Tocar("meuplano");
            // The data changes while the page is open; only a refresh shows the new name, masked
            // as "Outra P*****".
            Membro(104, b => b["nome"] = "Outra Pessoa");
            Tocar("(atualizar)");
            Assert.Contains("Outra P*****", Tela);
            // Removing the first beneficiary makes the next refresh fail with an alert. After OK
            // the list closes, leaving only the root page in the stack.
            Dados(d => d["beneficiarios"].AsArray().RemoveAt(0));
            Tocar("(atualizar)");
            Assert.Contains("Beneficiário não encontrado.", Tela);
            Tocar("OK");
            Assert.Contains("Fale Conosco", Tela);
            Assert.Single(Nav.NavigationStack);
        }

        /// <summary>ConfigApp's masks apply each to its own field, in the list and on the member page.</summary>
        [Fact]
        public void MascarasDoConfigAppValemCadaUmaParaSeuCampo()
        {
            // CPF mask off and mother's-name mask on, while the name mask keeps its value from the
            // data. Each word keeps its first letter and the rest become stars, so "Exemplo" shows
            // as "E******".
            Dados(d => { d["configApp"]["MascaraCpfBeneficiarioAppAssociado"] = false; d["configApp"]["MascaraNomeMaeBeneficiarioAppAssociado"] = true; });
            Entrar();
            Tocar("meuplano");
            Assert.Contains("Ciclana E****** d* S**** | CPF | PARENTESCO | 22222222222", Tela);
            Tocar("Ciclana");
            Assert.Contains("Joana E****** S****", Tela);
            // The second round flips the flags: names are unmasked and the CPF shows as
            // ***.222.222-**. The new flags are checked after a fresh sign-in.
            Dados(d => { d["configApp"]["MascaraNomeBeneficiarioAppAssociado"] = false; d["configApp"]["MascaraCpfBeneficiarioAppAssociado"] = true; });
            Reentrar("11111111111", "senha111");
            Tocar("meuplano");
            Assert.Contains("Ciclana Exemplo da Silva | CPF | PARENTESCO | ***.222.222-**", Tela);
        }

        /// <summary>The member page with no argument shows the signed-in member; the edit rejects invalid fields and saves valid ones.</summary>
        [Fact]
        public void EdicaoDoMembroRecusaCampoInvalidoEGrava()
        {
            Entrar("33333333333", "senha333");
            Voltar();
            // With no argument, the page shows the signed-in member, here 33333333333.
            Abrir(new PagDependenteLanteTro());
            Assert.Contains("Beltrano Exemplo da Silva", Tela);
            Tocar("Alterar");
            Digitar("beltrano", "sem-arroba");
            Tocar("Salvar");
            Assert.Contains("Informe um e-mail válido.", Tela);
            Tocar("OK");
            Digitar("sem-arroba", "novo@exemplo.com");
            // "119" is too short for the phone format, and the field then reads "(11) 9", which
            // shows the mask being applied while typing.
            Digitar("(XX) XXXX-XXXX", "119");
            Tocar("Salvar");
            Assert.Contains("Informe o telefone no formato (XX) XXXX-XXXX.", Tela);
            Tocar("OK");
            // 1132224444 is formatted as (11) 3222-4444, and the same formatted text is stored.
            Digitar("(11) 9", "1132224444");
            Tocar("Salvar");
            Assert.Contains("Dados alterados com sucesso.", Tela);
            Tocar("OK");
            Assert.Contains("TELEFONE\n(11) 3222-4444", Tela.Replace("\r", ""));
            var membro = LerDados()["beneficiarios"].AsArray().First(b => (int)b["id"] == 103);
            Assert.Equal("novo@exemplo.com|(11) 3222-4444", $"{membro["email"]}|{membro["telefone"]}");
        }
    }
}
