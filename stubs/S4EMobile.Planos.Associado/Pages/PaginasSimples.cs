// Stand-in for the S4EMobile framework (plan operator's own library): pages reached only by navigation, showing their title and the data they were opened with.
using System.Collections.Generic;
using S4EMobile.Planos.Associado;
using Xamarin.Forms;

namespace S4EMobile.Associado.Pages
{
    static class Rotulos
    {
        internal static View Pilha(IEnumerable<string> linhas)
        {
            var pilha = new StackLayout { Padding = 10 };
            foreach (var linha in linhas)
            {
                pilha.Children.Add(new Label { Text = linha });
            }
            return new ScrollView { Content = pilha };
        }

        internal static void Montar(ContentPage pagina, string titulo, params string[] linhas)
        {
            pagina.Title = titulo;
            pagina.Content = Pilha(linhas);
        }
    }

    public class PagMaster : MasterDetailPage
    {
        public PagMaster()
        {
            var menu = new ContentPage();
            Rotulos.Montar(menu, "Menu", BaseApp.configuracoes.aplicacao.nome);
            Master = menu;
        }
    }

    public class PagFichaClinica : ContentPage
    {
        public PagFichaClinica()
        {
            Rotulos.Montar(this, "Ficha Clínica");
        }

        public PagFichaClinica(int idDependente)
        {
            Rotulos.Montar(this, "Ficha Clínica", $"Código do beneficiário: {idDependente}");
        }
    }

    public class PagFaturas : ContentPage
    {
        public PagFaturas()
        {
            Rotulos.Montar(this, "Faturas");
        }
    }

    public class PagIr : ContentPage
    {
        public PagIr()
        {
            Rotulos.Montar(this, "Imposto de Renda");
        }
    }

    public class PagDependente : ContentPage
    {
        public PagDependente()
        {
            Rotulos.Montar(this, "Dependentes");
        }
    }

    public class PagChat : ContentPage
    {
        public PagChat()
        {
            Rotulos.Montar(this, "Chat");
        }
    }

    public class PagChamados : ContentPage
    {
        public PagChamados()
        {
            Rotulos.Montar(this, "Mensagens");
        }
    }

    public class PagTrocarSenha : ContentPage
    {
        public PagTrocarSenha() : this(BaseApp.usuarioLogado?.cpf, null, false, false)
        {
        }

        public PagTrocarSenha(string login, string senha, bool a, bool b)
        {
            Rotulos.Montar(this, "Trocar Senha", $"Alterar senha de {login}", BaseApp.configuracoes.aplicacao.observacaoTrocaSenha);
        }
    }

    public class PagCarteira : ContentPage
    {
        public PagCarteira(int idDependente)
        {
            Rotulos.Montar(this, "Carteira", $"Código do beneficiário: {idDependente}");
        }
    }
}

namespace S4EMobile.Planos.Associado.Pages
{
    using S4EMobile.Associado.Pages;
    using S4EMobile.Core.Models;

    public class PagTokenAtendimento : ContentPage
    {
        public PagTokenAtendimento(int idDependente)
        {
            Rotulos.Montar(this, "Token de Atendimento", $"Código do beneficiário: {idDependente}");
        }
    }

    public class PagCobertura : ContentPage
    {
        public PagCobertura(Dependente dependente)
        {
            Rotulos.Montar(this, "Cobertura", $"Beneficiário: {dependente.nome}");
        }
    }
}
