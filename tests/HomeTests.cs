/*
 * Tests the home page, the tabs, logout, plan switching, the card, the AIDÊ item, generic menu
 * items and the footer. Aberta gives the page shown in the current tab, or null when the main page
 * is not tabs of NavigationPages. EntrarCom builds the app, lets the test change
 * BaseApp.configuracoes, then starts the app and signs in. Configuration edits therefore take
 * effect before any page is built. TirarWhatsapp removes every type-10 contact from the data.
 */
using System;
using System.Linq;
using System.Text.Json.Nodes;
using Associado.LanteTro.Pages;
using S4EMobile.Associado.Pages;
using S4EMobile.Core.Configuracao;
using S4EMobile.Planos.Associado;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Headless;
using Xunit;
using MenuItem = S4EMobile.Core.Configuracao.MenuItem;

namespace Associado.LanteTro.Tests
{
    public class HomeTests : TesteApp
    {
        Page Aberta => ((Application.Current.MainPage as TabbedPage)?.CurrentPage as NavigationPage)?.CurrentPage;

        void EntrarCom(Action<Configuracoes> ajustar, string cpf = "11111111111", string senha = "senha111")
        {
            // Configuration can only be adjusted between construction and inicializar, which is
            // why the two calls are separate here.
            var app = new Associado.LanteTro.Forms.App(false);
            ajustar(BaseApp.configuracoes);
            app.inicializar();
            Telefone.Processar();
            Digitar("(CPF)", cpf);
            Digitar("(Senha)", senha);
            Tocar("Entrar");
        }

        void TirarWhatsapp(JsonNode d)
        {
            var contatos = d["contatos"].AsArray();
            // ToList takes a snapshot first, because removing from the JsonArray while enumerating
            // it directly would invalidate the enumeration.
            foreach (var c in contatos.Where(c => (int)c["TipoContato"] == 10).ToList())
                contatos.Remove(c);
        }

        /// <summary>Home header (name, code, unread badge), grid three a row by Ordem with App's titles and icons, bell and banners.</summary>
        [Fact]
        public void InicioMontaCabecalhoGradeEBadge()
        {
            // Ordem 0 moves Sair to the first grid slot; the other items keep the order App gives
            // them.
            EntrarCom(c => c.aplicacao.menu.itens.Single(i => i.Titulo == "Sair").Ordem = 0);
            // Header lines: name, the notification bell with a badge of 2, then member code 101.
            Assert.Contains("Fulano Exemplo da Silva\n[1] notificacao | 2\n101", Tela.Replace("\r", ""));
            var grade = Aberta.FindByName<Grid>("grdMenu").Children.Cast<StackLayout>().ToList();
            Assert.Equal(new[] { "Sair", "Carteira Digital", "Rede Credenciada", "Ficha Clínica", "Financeiro", "Imposto Renda", "Meu Plano",
                "AIDÊ Atendimento Inteligente Digital", "Mensagens", "Trocar Senha", "Fale Conosco", "Trocar Plano" },
                grade.Select(s => ((Label)s.Children[1]).Text));
            // Item n sits in row n/3 and column n%3; for example, the seventh item, Meu Plano
            // (n=6), is in row 2, column 0.
            Assert.All(grade.Select((s, n) => (s, n)), x => Assert.Equal((x.n / 3, x.n % 3), (Grid.GetRow(x.s), Grid.GetColumn(x.s))));
            Assert.Equal("meuplano", ((FileImageSource)((ImageButton)grade[6].Children[0]).Source).File);

            // Of the two banner taps, with ">" in between, exactly one produces an open request,
            // and it goes to the campaign page.
            Tocar("(imagem)");
            Tocar(">");
            Tocar("(imagem)");
            Assert.Single(aparelho.ToString().Split('\n'), l => l.StartsWith("[aparelho] abre"));
            Assert.Contains("[aparelho] abre https://planosite.example/campanha-prevencao", aparelho.ToString());
            Tocar("notificacao");
            Assert.IsType<PagNotificacao>(Aberta);
            Assert.Contains("Fatura disponível", Tela);
        }

        /// <summary>Tabs: card option only for a titular; Início and Menu back to root when switched to; Rede logs an access.</summary>
        [Fact]
        public void AbasVoltamARaizERedeRegistraAcesso()
        {
            Entrar();
            Tocar("ic_ficha");
            Tocar("Financeiro");
            // A titular sees the Cartões option under Financeiro.
            Assert.Contains("Cartões", Tela);
            Tocar("AIDÊ");
            Tocar("Início");
            Assert.IsType<PagInicialLanteTro>(Aberta);
            Tocar("Menu");
            Tocar("ic_ir");
            // The access count is read just before opening the Rede tab, so exactly one new access
            // can be checked.
            var acessos = LerDados()["acessos"].AsArray().Count;
            Tocar("Rede ");
            Assert.IsType<PagRedeAtendimento>(Aberta);
            Assert.Equal(acessos + 1, LerDados()["acessos"].AsArray().Count);
            Tocar("Menu");
            Assert.IsType<PageMenuLanteTro>(Aberta);

            BaseApp.usuarioLogado = null;
            Entrar("33333333333", "senha333");
            Tocar("Fechar");
            Tocar("Financeiro");
            Assert.Contains("Faturas", Tela);
            Assert.DoesNotContain("Cartões", Tela);
        }

        /// <summary>Logout: "Não" keeps the member on the home page; "Sim" disconnects, clears the member and shows the login page.</summary>
        [Fact]
        public void SairPerguntaESoSaiComSim()
        {
            Entrar();
            var avisado = false;
            // LogoutRealizado is static; it is reset to null after use so the handler does not
            // carry over into other tests.
            BaseApp.LogoutRealizado = (s, e) => avisado = true;
            Tocar("ic_sair");
            Assert.Contains("Deseja realmente sair do aplicativo?", Tela);
            Tocar("Não");
            Assert.NotNull(BaseApp.usuarioLogado);
            Assert.IsType<PagPrincipal>(Application.Current.MainPage);
            // Answering "Não" must also leave no processing indicator on screen.
            Assert.DoesNotContain("(processando...)", Tela);

            Tocar("ic_sair");
            Tocar("Sim");
            BaseApp.LogoutRealizado = null;
            Assert.True(avisado);
            Assert.Null(BaseApp.usuarioLogado);
            Assert.IsType<PagLoginLanteTro2>(((NavigationPage)Application.Current.MainPage).CurrentPage);
        }

        /// <summary>Plan switch offers the member's plans; cancel, the same plan or a failed server change nothing; another plan changes name and code.</summary>
        [Fact]
        public void TrocaDePlanoMudaNomeECodigo()
        {
            // Renaming member 201 lets the header show which plan is active after the switch.
            Dados(d => d["beneficiarios"].AsArray().First(b => (int)b["id"] == 201)["nome"] = "Fulano Premium");
            Entrar();
            Tocar("ic_trocar_plano");
            // The action sheet numbers the plans [1] and [2], with the associado id in brackets,
            // and ends with Cancelar.
            Assert.Contains("[1] [1001] Plano Odonto Essencial\n[2] [2002] Plano Odonto Premium\n[3] Cancelar", Tela.Replace("\r", ""));
            Tocar("Cancelar");
            Tocar("ic_trocar_plano");
            // Choosing option 1, the current plan, shows no success message and keeps codes
            // 1001/101.
            Telefone.Executar("tap 1");
            Assert.DoesNotContain("Plano alterado", Tela);
            Assert.Equal((1001, 101), (BaseApp.usuarioLogado.codigoUsuario, BaseApp.usuarioLogado.codigoDependente.Value));
            SemServidor(() =>
            {
                Tocar("ic_trocar_plano");
                Telefone.Executar("tap 2");
                Assert.Contains("Erro", Tela);
                Tocar("OK");
            });
            Assert.Equal((1001, 101), (BaseApp.usuarioLogado.codigoUsuario, BaseApp.usuarioLogado.codigoDependente.Value));

            // Option 2 switches to plan 2002 with member 201, and the header is rebuilt with the
            // new name and code.
            Tocar("ic_trocar_plano");
            Telefone.Executar("tap 2");
            Assert.Contains("Plano alterado com sucesso!", Tela);
            Tocar("OK");
            Assert.Contains("Fulano Premium\n[1] notificacao | 2\n201", Tela.Replace("\r", ""));
            Assert.Equal((2002, 201), (BaseApp.usuarioLogado.codigoUsuario, BaseApp.usuarioLogado.codigoDependente.Value));
        }

        /// <summary>Card: a titular picks a member from the plan's list; anyone else opens their own card.</summary>
        [Fact]
        public void CarteiraConformeGrauDeParentesco()
        {
            Entrar();
            // As the titular (grau 1), the card item opens the member list first.
            Tocar("ic_carteira");
            Assert.IsType<PagDependentes>(Aberta);
            Tocar("Cônjuge");
            Assert.IsType<PagCarteiraVirtual>(Aberta);
            Assert.Contains("102\nCiclana Exemplo da Silva", Tela.Replace("\r", ""));

            BaseApp.usuarioLogado = null;
            // Member 22222222222 is not a titular, so the card opens directly.
            Entrar("22222222222", "senha222");
            Tocar("ic_carteira");
            Assert.IsType<PagCarteiraVirtual>(Aberta);
            Assert.Contains("102\nCiclana Exemplo da Silva", Tela.Replace("\r", ""));
        }

        /// <summary>AIDÊ item opens WhatsApp with the type-10 number as 55 + digits; without that contact an alert, and the indicator ends.</summary>
        [Fact]
        public void AideNormalizaONumeroDoWhatsapp()
        {
            Entrar();
            // " +55 (11) 99999-0000 " is trimmed and reduced to 5511999990000. "11 9999.0000" gets
            // the 55 prefix, giving 551199990000. "55 11 3333-0000" already starts with 55 and
            // becomes 551133330000.
            foreach (var (numero, esperado) in new[] { (" +55 (11) 99999-0000 ", "5511999990000"), ("11 9999.0000", "551199990000"), ("55 11 3333-0000", "551133330000") })
            {
                // The contact changes before each tap, so the number is read from the data each
                // time the item is used.
                Dados(d => d["contatos"].AsArray().First(c => (int)c["TipoContato"] == 10)["DescricaoContato"] = numero);
                Tocar("ic_aide");
                Assert.Contains($"[aparelho] abre https://api.whatsapp.com/send?phone={esperado}&text=Oi Aidê, tudo bem?", aparelho.ToString());
            }
            Dados(TirarWhatsapp);
            Tocar("ic_aide");
            // With no type-10 contact, tapping the item shows an "Erro : " alert, and the
            // indicator must be gone after it is dismissed.
            Assert.Contains("Erro : ", Tela);
            Tocar("Ok");
            Assert.DoesNotContain("(processando...)", Tela);
        }

        /// <summary>Generic items: "Meu Plano" opens the list in share mode; an enum given by name is parsed; a bad constructor is an alert.</summary>
        [Fact]
        public void ItemGenericoAbreAPaginaComSeusParametros()
        {
            // Adds two PagDependentes items. One passes the enum by name as the string "TOKEN";
            // the other passes two ints, which the test expects to end in an error alert.
            EntrarCom(c => c.aplicacao.menu.itens.AddRange(new[] {
                new MenuItem { Tipo = typeof(PagDependentes), Titulo = "Token", Icone = "ic_token", Ordem = 30, Parametros = new object[] { "TOKEN" } },
                new MenuItem { Tipo = typeof(PagDependentes), Titulo = "Quebrado", Icone = "ic_quebrado", Ordem = 31, Parametros = new object[] { 1, 2 } } }));
            Tocar("meuplano");
            Tocar("Cônjuge");
            Assert.IsType<PagDependenteLanteTro>(Aberta);
            // The member page reached from "Meu Plano" shows the spouse's birth date.
            Assert.Contains("15/08/1982", Tela);
            Voltar();
            Voltar();
            Tocar("ic_token");
            Assert.Equal("Token de Atendimento", Aberta.Title);
            Voltar();
            Tocar("ic_quebrado");
            Assert.Contains("Erro", Tela);
            Tocar("OK");
            Assert.IsType<PagInicialLanteTro>(Aberta);
            Assert.DoesNotContain("(processando...)", Tela);
        }

        /// <summary>Footer: social icons only for configured links, brand opens the site, phone and WhatsApp icons open Fale Conosco.</summary>
        [Fact]
        public void RodapeAbreRedesSiteEFaleConosco()
        {
            // A null twitter link must hide that social icon.
            Dados(d => d["configApp"]["twitter"] = null);
            Entrar();
            Assert.DoesNotContain("twitter", Tela);
            Tocar("instagram");
            Tocar("footerbrand");
            Assert.Contains("[aparelho] abre https://www.instagram.com/plano-exemplo-ficticio", aparelho.ToString());
            Assert.Contains("[aparelho] abre https://planosite.example/", aparelho.ToString());
            // The phone icon opens the full contact list, including 0800. The WhatsApp icon opens
            // a list without it.
            Tocar("fone");
            Assert.Contains("0800 000 0000", Tela);
            Voltar();
            Tocar("whatsapp");
            Assert.Contains("(11) 99999-0000", Tela);
            Assert.DoesNotContain("0800 000 0000", Tela);

            // Without type-10 contacts, the footer drops the WhatsApp icon on the next sign-in.
            Dados(TirarWhatsapp);
            BaseApp.usuarioLogado = null;
            Entrar();
            Assert.DoesNotContain("whatsapp", Tela);
        }
    }
}
