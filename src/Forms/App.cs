/*
 * Sets up the LanteTro associate app on the shared BaseApp. A static factory builds the default
 * Configuracoes (page types, service endpoints, colors and menu style), and the constructor hands
 * it to the base class. The constructor then walks the menu items in the static
 * BaseApp.configuracoes to rename, reorder and in one case retarget them, and writes them back
 * through atualizarConfiguracoes before inicializar runs. aplicarConfiguracoesAplicacao copies the
 * brand color and a font name into the application resources.
 */
using S4EMobile.Core.Configuracao;
using S4EMobile.Planos.Associado;
using System.Drawing;

namespace Associado.LanteTro.Forms
{
    public class App : S4EMobile.Planos.Associado.BaseApp
    {
        /// <summary>
        /// Builds a new Configuracoes on every call; the constructor evaluates it once as the
        /// base-constructor argument. Most page roles point to LanteTro pages, the master page
        /// stays the shared S4EMobile one, and both paginaPrincipal and paginaInicial use
        /// PagPrincipal.
        /// </summary>
        public static Configuracoes configuracoesPadrao()
        {
            return new Configuracoes
            {
                usarTabbedPage = true,
                paginaMaster = typeof(S4EMobile.Associado.Pages.PagMaster),
                paginaPrincipal = typeof(Associado.LanteTro.Pages.PagPrincipal),
                paginaInicial = typeof(Associado.LanteTro.Pages.PagPrincipal),
                paginaLogin = typeof(Associado.LanteTro.Pages.PagLoginLanteTro2),
                paginaSplash = typeof(Associado.LanteTro.Pages.PagSplashAnimado),
                pagContato = typeof(Associado.LanteTro.Pages.PagContatoLanteTro),
                paginaDependentes = typeof(Associado.LanteTro.Pages.PagDependentes),
                paginaCarteira = typeof(Associado.LanteTro.Pages.PagCarteiraVirtual),
                pagRedeDeAtendimento = typeof(Associado.LanteTro.Pages.PagRedeAtendimento),
                pagCadastroCartaoRecorrente = typeof(Associado.LanteTro.Pages.PagCadastroCartaoRecorrente),
                pagEditaCartaoRecorrenteUsuario = typeof(Associado.LanteTro.Pages.PagEditarCartaoRecorrenteUsuario),
                pagCartoesUsuario = typeof(Associado.LanteTro.Pages.PagCartoesUsuario),
                webApi = "https://planoapp.example/mobile/UsuarioPlano.svc",
                webApp = "https://planoapp.example",
                webApiV2 = "https://planoapp.example/v2/api",
                webApiPlano = "https://planoapp.example",
                conhecaoNos = "CONHEÇA A LANTETRO",
                aplicacao = new Aplicacao
                {
                    corPadrao = "#D6405E",
                    descricao = "",
                    nome = "LanteTro Associado",
                    site = "https://planosite.example",
                    siteLogin = "https://planosite.example",
                    menu = new Menu
                    {
                        usuarioFundoCor = "#D6405E",
                        usuarioTextoCor = "#ffffff",
                        textoCor = "#ffffff",
                        rodapeTextoCor = "#ffffff",
                        fundoCor = "#D6405E",
                        ordernar = true,
                        tamanhoIcones = new Point(70, 70),                        
                    },
                    habilitarRedeAtendimentoProxima = false,
                    observacaoTrocaSenha = "A nova senha deve conter entre 8 e 15 caracteres dos quais, no mínimo, 1 caractere deve ser numérico ou especial."
                }
            };
        }

        /// <summary>
        /// Puts the configured brand color (#D6405E from configuracoesPadrao) and a fixed font
        /// family name into the resource dictionary under the keys corPadrao and fontFamily.
        /// </summary>
        public override void aplicarConfiguracoesAplicacao()
        {
            Resources["corPadrao"] = configuracoes.aplicacao.corPadrao;
            Resources["fontFamily"] = "Sora-Regular";
        }

        /// <summary>
        /// Passes false to the base constructor and calls inicializar itself, so here it runs only
        /// after the menu edits; with iniciar false the app is configured but inicializar is never
        /// called.
        /// </summary>
        public App(bool iniciar = true) : base(configuracoesPadrao(), false)
        {
            var configs = BaseApp.configuracoes;
            // Each check is a separate if, so an item whose Tipo matches none keeps its own title
            // and order, while matched items get Ordem values 1 to 9.
            foreach (MenuItem item in configs.aplicacao.menu.itens)
            {
                if (item.Tipo == typeof(Associado.LanteTro.Pages.PagCarteiraVirtual))
                {
                    item.Titulo = "Carteira Digital";                    
                    item.Ordem = 1;
                }

                if (item.Tipo == typeof(Associado.LanteTro.Pages.PagRedeAtendimento))
                {
                    item.Titulo = "Rede Credenciada";
                    item.Ordem = 2;
                }

                if (item.Tipo == typeof(S4EMobile.Associado.Pages.PagFichaClinica))
                {
                    item.Titulo = "Ficha Clínica";
                    item.Ordem = 3;
                }

                // Both invoice page types become the same Financeiro entry with Ordem 4, so if
                // both appear they share that title and Ordem.
                if (item.Tipo == typeof(S4EMobile.Associado.Pages.PagFaturas) || item.Tipo == typeof(S4EMobile.Associado.Pages.PagFaturasSelecionaMenu))
                {
                    item.Titulo = "Financeiro";
                    item.Ordem = 4;
                }

                if (item.Tipo == typeof(S4EMobile.Associado.Pages.PagIr))
                {
                    item.Titulo = "Imposto Renda";
                    item.Ordem = 5;
                }

                // Swaps the shared dependent page for the LanteTro PagDependentes with
                // AcoesDependente.compartilhar as its parameter; the later checks then test the
                // new type, which none of them matches.
                if (item.Tipo == typeof(S4EMobile.Associado.Pages.PagDependente))
                {
                    item.Tipo = typeof(Associado.LanteTro.Pages.PagDependentes);
                    item.Parametros = new object[] { S4EMobile.Associado.Pages.AcoesDependente.compartilhar };
                    item.Titulo = "Meu Plano";
                    item.Icone = "meuplano";
                    item.Ordem = 6;                    
                }

                if (item.Tipo == typeof(S4EMobile.Associado.Pages.PagChat))
                {
                    item.Titulo = "AIDÊ Atendimento Inteligente Digital";
                    item.Ordem = 7;
                    item.Icone = "ic_aide";
                }

                if (item.Tipo == typeof(S4EMobile.Associado.Pages.PagChamados))
                {
                    item.Titulo = "Mensagens";
                    item.Ordem = 8;
                }          
                
                if (item.Tipo == typeof(S4EMobile.Associado.Pages.PagTrocarSenha))
                {
                    item.Titulo = "Trocar Senha";
                    item.Ordem = 9;
                }
            }

            // The loop changed the items of configs in place, so this call receives them with
            // their new titles, orders and types.
            atualizarConfiguracoes(configs);

            if (iniciar)
            {
                inicializar();
            }
        }

    }
}
