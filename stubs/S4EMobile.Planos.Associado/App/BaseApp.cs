// Stand-in for the S4EMobile framework (plan operator's own library): the base application class.
using System;
using System.Linq;
using S4EMobile.Associado.Apis;
using S4EMobile.Associado.Pages;
using S4EMobile.Core.Configuracao;
using S4EMobile.Core.Models;
using Xamarin.Forms;
using MenuItem = S4EMobile.Core.Configuracao.MenuItem;

namespace S4EMobile.Planos.Associado
{
    public class BaseApp : Application
    {
        public static Configuracoes configuracoes { get; set; }
        public static Usuario usuarioLogado { get; set; }
        public static bool LgpdAceita { get; set; }
        public static EventHandler LogoutRealizado { get; set; }

        public BaseApp(Configuracoes configuracoes, bool iniciar)
        {
            BaseApp.configuracoes = configuracoes;
            configuracoes.ConfigApp = ServidorPlano.Ler().configApp;
            montarMenu();
            aplicar();
            if (iniciar)
                inicializar();
        }

        void montarMenu()
        {
            var aplicacao = configuracoes.aplicacao;
            if (aplicacao.menu == null)
                aplicacao.menu = new Core.Configuracao.Menu();
            var itens = aplicacao.menu.itens;
            void item(Type tipo, string titulo, string icone, string comando = null)
            {
                itens.Add(new MenuItem { Tipo = tipo, Titulo = titulo, Icone = icone, Comando = comando, Ordem = 10 + itens.Count });
            }

            if (configuracoes.paginaCarteira != null)
                item(configuracoes.paginaCarteira, "Carteirinha", "ic_carteira", "cartao_virtual");
            if (configuracoes.pagRedeDeAtendimento != null)
                item(configuracoes.pagRedeDeAtendimento, "Rede de Atendimento", "ic_rede", "rede_atendimento");
            item(typeof(PagFichaClinica), "Ficha Clínica", "ic_ficha");
            item(configuracoes.pagFaturas ?? typeof(PagFaturas), "Faturas", "ic_financeiro", "financeiro");
            item(typeof(PagIr), "Imposto de Renda", "ic_ir");
            item(typeof(PagDependente), "Dependentes", "ic_dependentes");
            item(typeof(PagChat), "Chat", "ic_chat");
            item(typeof(PagChamados), "Chamados", "ic_chamados");
            item(typeof(PagTrocarSenha), "Trocar Senha", "ic_senha");
            if (configuracoes.pagContato != null)
                item(configuracoes.pagContato, "Fale Conosco", "ic_contato");
            item(null, "Trocar Plano", "ic_trocar_plano", "troca_plano");
            if (!string.IsNullOrEmpty(configuracoes.linkDeInclusao))
                item(null, "Incluir Dependente", "ic_incluir_dependente", "IncluirDependente");
            item(null, "Sair", "ic_sair", "sair");
        }

        void aplicar()
        {
            var cor = Color.FromHex(configuracoes.aplicacao.corPadrao);
            var botao = new Style(typeof(Button));
            botao.Setters.Add(new Setter { Property = Button.BackgroundColorProperty, Value = cor });
            botao.Setters.Add(new Setter { Property = Button.TextColorProperty, Value = Color.White });
            Resources["btnPadrao"] = botao;

            var celula = new Style(typeof(Label));
            celula.Setters.Add(new Setter { Property = Label.FontSizeProperty, Value = 14.0 });
            Resources["listViewCellLabel"] = celula;

            var negrito = new Style(typeof(Label)) { BasedOn = celula };
            negrito.Setters.Add(new Setter { Property = Label.FontAttributesProperty, Value = FontAttributes.Bold });
            Resources["listViewCellLabelNegrito"] = negrito;

            aplicarConfiguracoesAplicacao();
        }

        public virtual void aplicarConfiguracoesAplicacao()
        {
            Resources["corPadrao"] = configuracoes.aplicacao.corPadrao;
        }

        public void atualizarConfiguracoes(Configuracoes c)
        {
            configuracoes = c;
            aplicar();
        }

        public void inicializar()
        {
            MainPage = (Page)Activator.CreateInstance(configuracoes.paginaSplash);
        }

        // tipo 1 = name (first word kept, other words keep their first letter), 2 = CPF (middle six digits kept).
        public static string LGPDMascaraDado(string texto, byte tipo)
        {
            if (string.IsNullOrEmpty(texto))
                return texto;
            if (tipo == 1)
            {
                var palavras = texto.Split(' ', StringSplitOptions.RemoveEmptyEntries);
                return string.Join(" ", palavras.Select((p, i) => i == 0 ? p : p[0] + new string('*', p.Length - 1)));
            }
            if (tipo == 2)
            {
                var digitos = new string(texto.Where(char.IsDigit).ToArray());
                return digitos.Length == 11 ? $"***.{digitos.Substring(3, 3)}.{digitos.Substring(6, 3)}-**" : texto;
            }
            return texto;
        }
    }
}
