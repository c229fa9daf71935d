/*
 * Drives the dental provider network search ("Rede") end to end through the TesteApp base class:
 * each test signs in, taps screen items by their text, and asserts on the screen text, on the
 * device lines written to `aparelho`, or on the data file read back with LerDados. Entrar must run
 * first, since it starts the app. Later taps depend on what earlier taps put on screen.
 */
using System.Linq;
using S4EMobile.Planos.Associado;
using Xunit;

namespace Associado.LanteTro.Tests
{
    /// <summary>
    /// xUnit makes a new instance for each test, so each test gets its own copy of the example data
    /// file and an empty device log.
    /// </summary>
    public class RedeTests : TesteApp
    {
        /// <summary>
        /// Numero taps the first item whose text contains the given string, so `item` must be text
        /// that appears before any other match once the picker is open.
        /// </summary>
        void Escolher(string campo, string item)
        {
            Tocar(campo);
            Tocar(item);
        }

        /// <summary>Rede tab: state and city, results, a provider's details, its actions and lists; the access is logged.</summary>
        [Fact]
        public void BuscaMostraPrestadoresEDetalhes()
        {
            Entrar();
            Tocar("Rede  ");
            Escolher("Estado", "São Paulo");
            Escolher("Cidade", "São Paulo");
            Tocar("Buscar");
            // A result row shows its parts joined by " | ", so this checks that the rating and the
            // name sit on one row.
            Assert.Contains("AVALIAÇÃO: | 4.5 | Clínica Odontológica Exemplo Centro", Tela);
            Assert.Contains("Consultório Dr. Exemplo Três", Tela);
            Assert.Contains("Centro Odontológico Exemplo", Tela);
            Assert.DoesNotContain("Odonto Kids", Tela);
            Tocar("Consultório Dr. Exemplo Três");
            Assert.Contains("Avenida Imaginária, 250, sala 12", Tela);
            // This provider's detail page has no CNPJ row; the clinic checked next does.
            Assert.DoesNotContain("CNPJ", Tela);
            Voltar();
            Tocar("Clínica Odontológica Exemplo Centro");
            // Dropping "\r" lets the label-then-value line break match under either line ending.
            Assert.Contains("CNPJ\n11.111.111/0001-11", Tela.Replace("\r", ""));
            Tocar("Localização");
            Tocar("Compartilhar");
            Tocar("fone3");
            // Map, share and call actions are written to the console, which the base class points
            // at `aparelho`, so they show up here as "[aparelho]" lines.
            var saida = aparelho.ToString();
            Assert.Contains("[aparelho] mapa -23.5505,-46.6333 Clínica Odontológica Exemplo Centro", saida);
            Assert.Contains("[aparelho] compartilha Clínica Odontológica Exemplo Centro - Rua Fictícia, 100, Centro, São Paulo/SP", saida);
            Assert.Contains("[aparelho] liga (11) 3000-0001", saida);
            Tocar("Corpo Clínico");
            Assert.Contains("Dra. Dentista Exemplo Dois", Tela);
            Voltar();
            Tocar("Produtos Atendidos");
            Assert.Contains("Plano Odonto Premium", Tela);
            // The access log is read back from the data file, so this checks what the app stored,
            // not what it showed.
            Assert.Contains(LerDados()["acessos"].AsArray(), a => (int)a["tela"] == 2 && (int)a["codigoDependente"] == 101);
        }

        /// <summary>Menu item: city needs a state, district a city, Buscar needs both; a new state clears city and district; no result is an alert.</summary>
        [Fact]
        public void CamposObrigatoriosELimpeza()
        {
            Entrar();
            Tocar("ic_rede");
            Tocar("Buscar");
            // Alerta also taps the button, which closes the alert so the next tap reaches the
            // page.
            Alerta("Selecione um estado.", "Ok");
            Tocar("Cidade");
            Alerta("Selecione um estado.", "Ok");
            Tocar("Bairro");
            Alerta("Selecione uma cidade.", "Ok");
            Escolher("Estado", "Rio de Janeiro");
            Tocar("Buscar");
            Alerta("Selecione uma cidade.", "Ok");
            Escolher("Cidade", "Rio de Janeiro");
            Escolher("Bairro", "Tijuca");
            Escolher("Especialidade", "Odontopediatria");
            Tocar("Buscar");
            Alerta("Nenhum prestador encontrado.", "Ok");
            Escolher("Estado", "São Paulo");
            // The state field shows the abbreviation. Because the old city and district are gone,
            // no "Rio de Janeiro" or "Tijuca" text remains.
            Assert.Contains("Estado (Obrigatório) | SP", Tela);
            Assert.DoesNotContain("Rio de Janeiro", Tela);
            Assert.DoesNotContain("Tijuca", Tela);
            Tocar("Bairro");
            Alerta("Selecione uma cidade.", "Ok");
        }

        /// <summary>Clinic preference chosen at sign-in fills the Rede tab; "near me" hides the place fields and searches all states by specialty; districts and city lists narrow.</summary>
        [Fact]
        public void PesquisaFiltraPorEspecialidadeELocal()
        {
            // `ajustar` runs after the app starts but before sign-in, so the flag is already set
            // when the sign-in screens read it.
            Entrar(ajustar: () => BaseApp.configuracoes.aplicacao.habilitarRedeAtendimentoProxima = true);
            Tocar("Outros locais");
            Tocar("Rede  ");
            Assert.Contains("Estado", Tela);
            Tocar("Início");
            Tocar("ic_rede");
            Tocar("Próximas a mim");
            Assert.DoesNotContain("Estado", Tela);
            Escolher("Especialidade", "Ortodontia");
            Tocar("Buscar");
            var nomes = new[] { "Consultório Dr. Exemplo Três", "Clínica Sorriso Fictício", "Centro Odontológico Exemplo" };
            Assert.All(nomes, n => Assert.Contains(n, Tela));
            // Each result card has one "NOME" line, so this count is the number of results.
            Assert.Equal(3, Tela.Split('\n').Count(l => l.Contains("NOME")));
            Voltar();
            Voltar();
            Tocar("ic_rede");
            Tocar("Outros locais");
            Escolher("Especialidade", "Endodontia");
            Tocar("Estado");
            Tocar("São Paulo");
            Tocar("Cidade");
            // The city list is checked while still open, before a city is picked.
            Assert.DoesNotContain("Campinas", Tela);
            Tocar("São Paulo");
            Escolher("Bairro", "Centro");
            Escolher("Especialidade", "Ortodontia");
            Tocar("Buscar");
            Assert.Contains("Centro Odontológico Exemplo", Tela);
            Assert.Equal(1, Tela.Split('\n').Count(l => l.Contains("NOME")));
        }
    }
}
