/*
 * Checks that building the app renames and reorders the menu items, and that a normally started
 * app passes through the animated splash to the login page.
 */
using System.Linq;
using S4EMobile.Planos.Associado;
using Xamarin.Forms.Platform.Headless;
using Xunit;

namespace Associado.LanteTro.Tests
{
    public class InicioTests : TesteApp
    {
        [Fact]
        public void AppRenomeiaEOrdenaOsItensDoMenu()
        {
            // Constructed only for its effect on BaseApp.configuracoes; no page is displayed.
            new Associado.LanteTro.Forms.App(false);

            var itens = BaseApp.configuracoes.aplicacao.menu.itens.OrderBy(item => item.Ordem).ToList();
            Assert.Equal(new[] { "Carteira Digital", "Rede Credenciada", "Ficha Clínica", "Financeiro", "Imposto Renda", "Meu Plano",
                "AIDÊ Atendimento Inteligente Digital", "Mensagens", "Trocar Senha" }, itens.Take(9).Select(item => item.Titulo));
            // Index 5 after sorting by Ordem is the Meu Plano item.
            var meuPlano = itens[5];
            Assert.Equal(typeof(Pages.PagDependentes), meuPlano.Tipo);
            Assert.Equal("meuplano", meuPlano.Icone);
            Assert.Contains(itens, item => item.Titulo == "Sair");
        }

        [Fact]
        public void IniciaPeloSplashEChegaAoLogin()
        {
            // With the default constructor the splash is the main page at once; processing then
            // carries it on to the login page.
            new Associado.LanteTro.Forms.App();
            Assert.IsType<Pages.PagSplashAnimado>(Xamarin.Forms.Application.Current.MainPage);

            Telefone.Processar();
            Assert.Contains("Entrar", Tela);
            Assert.Contains("Esqueci minha senha", Tela);
        }
    }
}
