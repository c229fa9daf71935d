// Stand-in for the plan operator's server: one JSON data file that the API stand-ins read and write.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Encodings.Web;
using System.Text.Json;
using System.Text.Json.Serialization;
using S4EMobile.Core.Models;
using S4EMobile.Planos.Associado;

namespace S4EMobile.Associado.Apis
{
    public static class ServidorPlano
    {
        static readonly object trava = new object();

        static readonly JsonSerializerOptions opcoes = new JsonSerializerOptions
        {
            WriteIndented = true,
            IgnoreReadOnlyProperties = true,
            DefaultIgnoreCondition = JsonIgnoreCondition.WhenWritingNull,
            Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping
        };

        public static string Arquivo { get; set; }

        static string Caminho => Arquivo ?? Environment.GetEnvironmentVariable("PLANO_DADOS")
            ?? throw new Exception("Arquivo de dados do plano não configurado (PLANO_DADOS).");

        public static DadosPlano Ler()
        {
            lock (trava)
                return JsonSerializer.Deserialize<DadosPlano>(File.ReadAllText(Caminho), opcoes);
        }

        public static void Gravar(DadosPlano dados)
        {
            lock (trava)
                File.WriteAllText(Caminho, JsonSerializer.Serialize(dados, opcoes));
        }
    }

    public class DadosPlano
    {
        public ConfigApp configApp { get; set; }
        public List<Beneficiario> beneficiarios { get; set; } = new List<Beneficiario>();
        public List<Bandeira> bandeiras { get; set; } = new List<Bandeira>();
        public List<CartaoRecorrente> cartoesRecorrentes { get; set; } = new List<CartaoRecorrente>();
        public List<int> planosCartaoRecorrente { get; set; } = new List<int>();
        public List<Contato> contatos { get; set; } = new List<Contato>();
        public List<Banner> banners { get; set; } = new List<Banner>();
        public List<Notificacao> notificacoes { get; set; } = new List<Notificacao>();
        public Chat chat { get; set; } = new Chat();
        public List<Conversa> conversas { get; set; } = new List<Conversa>();
        public List<Especialidade> especialidades { get; set; } = new List<Especialidade>();
        public List<Uf> ufs { get; set; } = new List<Uf>();
        public List<Cidade> cidades { get; set; } = new List<Cidade>();
        public List<Bairro> bairros { get; set; } = new List<Bairro>();
        public List<RedeAtendimento> rede { get; set; } = new List<RedeAtendimento>();
        public List<Acesso> acessos { get; set; } = new List<Acesso>();
        public List<EventoAnalytics> analytics { get; set; } = new List<EventoAnalytics>();

        // The signed-in member's row (BaseApp.usuarioLogado.codigoDependente).
        public Beneficiario Logado()
        {
            var usuario = BaseApp.usuarioLogado ?? throw new Exception("Usuário não autenticado.");
            return beneficiarios.FirstOrDefault(b => b.id == usuario.codigoDependente) ?? throw new Exception("Beneficiário não encontrado.");
        }
    }

    // One row per person and plan: a person in two plans has two rows with the same cpf.
    public class Beneficiario
    {
        public int id { get; set; }
        public int associadoId { get; set; }
        public string planoNome { get; set; }
        public string empresa { get; set; }
        public string nome { get; set; }
        public string cpf { get; set; }
        public string senha { get; set; }
        public string email { get; set; }
        public string dataNascimento { get; set; }
        public string nomeMae { get; set; }
        public string parentesco { get; set; }
        public int codigoGrauParentesco { get; set; }
        public bool responsavel { get; set; }
        public string telefone { get; set; }
        public string celular { get; set; }
        public bool primeiroAcessoApp { get; set; }
        public string ultimaAtualizacaoContato { get; set; }

        public Dependente ParaDependente()
        {
            return new Dependente
            {
                id = id, associadoId = associadoId, codigoGrauParentesco = codigoGrauParentesco,
                nome = nome, Nome = nome, cpf = cpf, nomeMae = nomeMae, NomeDaMae = nomeMae,
                parentesco = parentesco, dataNascimento = dataNascimento, email = email,
                telefone = telefone, celular = celular, planoNome = planoNome, empresa = empresa
            };
        }
    }

    public class Bandeira
    {
        public string ds_bandeira { get; set; }
        public List<string> prefixos { get; set; } = new List<string>();
    }

    public class CartaoRecorrente
    {
        public int associadoId { get; set; }
        public string Id { get; set; }
        public CartaoDeCredito cartao { get; set; }
    }

    public class Chat
    {
        public string padrao { get; set; }
        public List<EntradaChat> entradas { get; set; } = new List<EntradaChat>();
    }

    public class EntradaChat
    {
        public List<string> palavras { get; set; } = new List<string>();
        public string resposta { get; set; }
    }

    public class Conversa
    {
        public int codigoDependente { get; set; }
        public List<MensagemChat> mensagens { get; set; } = new List<MensagemChat>();
    }

    public class Acesso
    {
        public int codigoDependente { get; set; }
        public int tela { get; set; }
        public DateTime data { get; set; }
    }

    public class EventoAnalytics
    {
        public string tela { get; set; }
        public string acao { get; set; }
        public string rotulo { get; set; }
        public DateTime data { get; set; }
    }
}
