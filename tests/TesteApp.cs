using System;
using System.IO;
using System.Linq;
using System.Text.Json.Nodes;
using System.Text.RegularExpressions;
using S4EMobile.Associado.Apis;
using S4EMobile.Planos.Associado;
using Xamarin.Forms.Platform.Headless;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Associado.LanteTro.Tests
{
    /// <summary>
    /// Runs the app on the headless phone over a copy of the example data file; tests read the screen
    /// as text and tap or type by the text of an item.
    /// </summary>
    public abstract class TesteApp : IDisposable
    {
        protected readonly string arquivo = Path.GetTempFileName();
        protected readonly StringWriter aparelho = new StringWriter();
        readonly TextWriter saidaOriginal = Console.Out;

        protected TesteApp()
        {
            File.Copy(Path.Combine(AppContext.BaseDirectory, "dados-exemplo.json"), arquivo, true);
            ServidorPlano.Arquivo = arquivo;
            BaseApp.usuarioLogado = null;
            Xamarin.Essentials.Preferences.Set("cartoes", "[]");
            Console.SetOut(aparelho);
            Telefone.Iniciar();
        }

        public void Dispose()
        {
            Console.SetOut(saidaOriginal);
            File.Delete(arquivo);
        }

        /// <summary>Changes the data file before the app reads it.</summary>
        protected void Dados(Action<JsonNode> alterar)
        {
            var dados = JsonNode.Parse(File.ReadAllText(arquivo));
            alterar(dados);
            File.WriteAllText(arquivo, dados.ToJsonString());
        }

        /// <summary>Runs <paramref name="acao"/> while the plan server fails (its data file unreadable).</summary>
        protected void SemServidor(Action acao)
        {
            var dados = File.ReadAllText(arquivo);
            File.WriteAllText(arquivo, "{");
            acao();
            File.WriteAllText(arquivo, dados);
        }

        protected JsonNode LerDados() => JsonNode.Parse(File.ReadAllText(arquivo));

        protected void Iniciar()
        {
            new Associado.LanteTro.Forms.App();
            Telefone.Processar();
        }

        /// <summary>Starts the app, lets <paramref name="ajustar"/> change its settings, then signs in.</summary>
        protected void Entrar(string cpf = "11111111111", string senha = "senha111", Action ajustar = null)
        {
            Iniciar();
            ajustar?.Invoke();
            Digitar("(CPF)", cpf);
            Digitar("(Senha)", senha);
            Tocar("Entrar");
        }

        protected string Tela => Telefone.Tela();

        /// <summary>Number of the first tappable item whose text contains <paramref name="texto"/>.</summary>
        protected int Numero(string texto)
        {
            var tela = Tela;
            var item = Regex.Matches(tela, @"\[(\d+)\] ([^\[\n]*)").FirstOrDefault(m => m.Groups[2].Value.Contains(texto));
            Assert.True(item != null, $"'{texto}' não está na tela:\n{tela}");
            return int.Parse(item.Groups[1].Value);
        }

        protected void Tocar(string texto) => Telefone.Executar($"tap {Numero(texto)}");

        /// <summary>Checks that the alert shows <paramref name="texto"/> and answers it with <paramref name="botao"/>.</summary>
        protected void Alerta(string texto, string botao = "OK")
        {
            Assert.Contains(texto, Tela);
            Tocar(botao);
        }

        protected void Digitar(string campo, string texto) => Telefone.Executar($"type {Numero(campo)} {texto}");

        protected void Voltar() => Telefone.Executar("back");
    }
}
