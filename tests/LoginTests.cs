/*
 * Covers sign-in, the page the splash opens for a member who is already signed in, the
 * forgotten-password paths, and the rule that shows the contact-update popup. Signed-in tests call
 * APIAutenticacao.autenticar themselves, assign BaseApp.usuarioLogado, then build Forms.App. They
 * adjust BaseApp.configuracoes before Telefone.Processar, so the splash reads those settings when
 * it finishes. Popups are checked on PopupNavigation's stack.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using Associado.LanteTro.Pages;
using Rg.Plugins.Popup.Services;
using S4EMobile.Associado.Apis;
using S4EMobile.Associado.Pages;
using S4EMobile.Planos.Associado;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Headless;
using Xunit;

namespace Associado.LanteTro.Tests
{
    public class LoginTests : TesteApp
    {
        Page Principal => Application.Current.MainPage;

        /// <summary>Empty field and wrong password are alerts with no sign-in; the right one opens the tabs with the member's data.</summary>
        [Fact]
        public void EntraComCpfESenha()
        {
            Iniciar();
            Digitar("(CPF)", "11111111111");
            Tocar("Entrar");
            // With a CPF but no password, the app alerts and does not sign in.
            Assert.Contains("Preencha o CPF e a senha.", Tela);
            Tocar("OK");
            Digitar("(Senha)", "errada");
            Tocar("Entrar");
            Assert.Contains("CPF ou senha inválidos.", Tela);
            Tocar("OK");
            Assert.Null(BaseApp.usuarioLogado);
            Assert.IsType<PagLoginLanteTro2>(((NavigationPage)Principal).CurrentPage);

            // The password field is found by its masked text "*".
            Digitar("*", "senha111");
            Tocar("Entrar");
            Assert.IsType<PagPrincipal>(Principal);
            Assert.Contains("Fulano Exemplo da Silva", Tela);
            var u = BaseApp.usuarioLogado;
            Assert.Equal(new[] { 1001, 2002 }, u.listaPlanos.Select(p => p.associadoId));
            // The titular signs in with associado 1001, member 101 and grau 1, across two plans
            // (1001 and 2002).
            Assert.Equal((1001, 101, 1), (u.codigoUsuario, u.codigoDependente.Value, u.codigoGrauParentesco.Value));
            Assert.Empty(PopupNavigation.Instance.PopupStack);
        }

        /// <summary>A member signed in when the splash ends goes to the main page as configured (tabs, navigation, master).</summary>
        [Theory]
        [InlineData(true, false)]
        [InlineData(false, false)]
        [InlineData(false, true)]
        public void SplashComMembroJaLogadoAbreAPrincipalConfigurada(bool abas, bool master)
        {
            // Task.Run with .Result blocks on the async sign-in from a thread-pool thread rather
            // than the test's own thread.
            BaseApp.usuarioLogado = Task.Run(() => new APIAutenticacao().autenticar("11111111111", "senha111")).Result;
            new Forms.App();
            BaseApp.configuracoes.usarTabbedPage = abas;
            BaseApp.configuracoes.usarMasterPage = master;
            Telefone.Processar();
            if (master)
            {
                var m = Assert.IsType<PagMaster>(Principal);
                Assert.IsType<PagPrincipal>(((NavigationPage)m.Detail).RootPage);
                Assert.False(m.IsPresented);
                return;
            }
            // With tabs, PagPrincipal is the main page itself; otherwise it is the root of a
            // NavigationPage.
            Assert.IsType<PagPrincipal>(abas ? Principal : ((NavigationPage)Principal).RootPage);
            Assert.Contains("Fulano Exemplo da Silva", Tela);
        }

        /// <summary>Forgot password: empty CPF, member with e-mail, member without e-mail (bad format, wrong date, right date).</summary>
        [Fact]
        public void EsqueciMinhaSenhaComSeusDesfechos()
        {
            Iniciar();
            Tocar("Esqueci minha senha");
            var popup = Assert.IsType<PagEsqueciMinhaSenhaLanteTro>(PopupNavigation.Instance.PopupStack.Single());
            Tocar("Recuperar senha");
            Assert.Contains("O Campo CPF deve ser preenchido.", Tela);
            Tocar("Ok");

            Digitar("(CPF)", "11111111111");
            Tocar("Recuperar senha");
            // A member with an e-mail gets the sent-password message, and the popup closes.
            Assert.Contains("Sua senha foi enviada para o e-mail fu", Tela);
            Tocar("Ok");
            Assert.Empty(PopupNavigation.Instance.PopupStack);

            Tocar("Esqueci minha senha");
            Digitar("(CPF)", "22222222222");
            // The birth-date field appears only after the first attempt, for a member without an
            // e-mail.
            Assert.DoesNotContain("(dd/mm/aaaa)", Tela);
            Tocar("Recuperar senha");
            Assert.Contains("(dd/mm/aaaa)", Tela);
            // "1508" is an incomplete date. "16081982" is complete, but one day off the birth date
            // 15/08/1982.
            foreach (var (data, erro) in new[] { ("1508", "Data de nascimento inválida."), ("16081982", "Informações inválidas.") })
            {
                Digitar("/", data);
                Tocar("Recuperar senha");
                Assert.Contains(erro, Tela);
                Tocar("Ok");
                Assert.NotEmpty(PopupNavigation.Instance.PopupStack);
            }
            Digitar("/", "15081982");
            Tocar("Recuperar senha");
            // The correct date replaces the root with the password-change page for the formatted
            // CPF, and closes the popup.
            Assert.IsType<PagTrocarSenha>(((NavigationPage)Principal).RootPage);
            Assert.Contains("Alterar senha de 222.222.222-22", Tela);
            Assert.Empty(PopupNavigation.Instance.PopupStack);
        }

        /// <summary>The contact-update popup after the splash: first access, update due per interval, config switch, titulars only.</summary>
        [Theory]
        [InlineData("11111111111", "senha111", true, 0, true, 180, false, true)]
        [InlineData("11111111111", "senha111", false, 0, true, 180, false, false)]
        [InlineData("11111111111", "senha111", false, 200, true, 180, false, true)]
        [InlineData("11111111111", "senha111", false, 200, true, 0, false, false)]
        [InlineData("11111111111", "senha111", true, 0, false, 180, false, false)]
        [InlineData("33333333333", "senha333", false, -1, true, 180, false, true)]
        [InlineData("33333333333", "senha333", true, -1, true, 180, true, false)]
        [InlineData("11111111111", "senha111", true, 0, true, 180, true, true)]
        public void PedeAtualizacaoDeContatoConformeARegra(string cpf, string senha, bool primeiro, int diasDesde, bool exige, int intervalo, bool apenasTitular, bool pede)
        {
            // Each case sets the config switch and interval, plus the member's first-access flag
            // and last update date, diasDesde days ago (-1 gives an empty date). For example, 200
            // days with interval 180 asks, but interval 0 does not. Member 33333333333 with an
            // empty date is asked unless only titulars are asked.
            Dados(d =>
            {
                d["configApp"]["ExigeAtualizacaoContatosAppAssociado"] = exige;
                d["configApp"]["DiasIntervaloAtualizacaoContatos"] = intervalo;
                foreach (var b in d["beneficiarios"].AsArray().Where(b => (string)b["cpf"] == cpf))
                {
                    b["primeiroAcessoApp"] = primeiro;
                    // Dates are written as yyyy-MM-dd relative to today.
                    b["ultimaAtualizacaoContato"] = diasDesde < 0 ? "" : DateTime.Today.AddDays(-diasDesde).ToString("yyyy-MM-dd");
                }
            });
            BaseApp.usuarioLogado = Task.Run(() => new APIAutenticacao().autenticar(cpf, senha)).Result;
            new Forms.App();
            BaseApp.configuracoes.AtualizacaoContatosApenasTitular = apenasTitular;
            Telefone.Processar();
            Assert.IsType<PagPrincipal>(Principal);
            Assert.Equal(pede, PopupNavigation.Instance.PopupStack.OfType<PagAtualizarContato>().Any());
            if (pede)
            {
                // Closing the popup removes it from the stack.
                Tocar("Fechar");
                Assert.Empty(PopupNavigation.Instance.PopupStack);
            }
        }
    }
}
