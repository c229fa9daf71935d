// Stand-in for the S4EMobile framework (plan operator's own library): sign-in and member API, answered from the data file.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using S4EMobile.Core.Models;
using S4EMobile.Planos.Associado;

namespace S4EMobile.Associado.Apis
{
    public class APIAutenticacao
    {
        public async Task<Usuario> autenticar(string cpf, string senha)
        {
            cpf = Regex.Replace(cpf ?? "", "[^0-9]", "");
            var linhas = ServidorPlano.Ler().beneficiarios.Where(b => b.cpf == cpf).ToList();
            if (linhas.Count == 0 || linhas[0].senha != senha)
                throw new Exception("CPF ou senha inválidos.");

            var atual = linhas[0];
            return new Usuario
            {
                nome = atual.nome,
                cpf = cpf,
                tokenSessao = Guid.NewGuid().ToString("N"),
                codigoUsuario = atual.associadoId,
                codigoDependente = atual.id,
                codigoGrauParentesco = atual.codigoGrauParentesco,
                primeiroAcessoApp = atual.primeiroAcessoApp,
                listaPlanos = linhas.Select(b => new PlanoUsuario { associadoId = b.associadoId, planoNome = b.planoNome }).ToList()
            };
        }

        public Task desconectarUsuario()
        {
            return Task.CompletedTask;
        }

        public async Task<Dependente> alterarUsuario(string token, int associadoId)
        {
            var cpf = BaseApp.usuarioLogado?.cpf;
            return ServidorPlano.Ler().beneficiarios.FirstOrDefault(b => b.cpf == cpf && b.associadoId == associadoId)?.ParaDependente();
        }

        public async Task<List<Dependente>> recuperarDependentes()
        {
            // A server answers after the caller's page is on screen (the members list relies on it).
            await Task.Yield();
            var dados = ServidorPlano.Ler();
            var proprio = dados.Logado();
            if (proprio.codigoGrauParentesco != 1 && !proprio.responsavel)
                return new List<Dependente> { proprio.ParaDependente() };
            return dados.beneficiarios.Where(b => b.associadoId == proprio.associadoId).Select(b => b.ParaDependente()).ToList();
        }

        public async Task<Dependente> recuperarDependente(int id)
        {
            return ServidorPlano.Ler().beneficiarios.FirstOrDefault(b => b.id == id)?.ParaDependente();
        }

        public void registrarAcesso(int tela)
        {
            var dados = ServidorPlano.Ler();
            dados.acessos.Add(new Acesso { codigoDependente = dados.Logado().id, tela = tela, data = DateTime.Now });
            ServidorPlano.Gravar(dados);
        }

        public async Task<bool> exigeAtualizacaoContato(int codigoDependente)
        {
            var dados = ServidorPlano.Ler();
            var linha = dados.beneficiarios.FirstOrDefault(b => b.id == codigoDependente);
            if (linha == null)
                return false;
            if (string.IsNullOrEmpty(linha.ultimaAtualizacaoContato))
                return true;
            var dias = dados.configApp?.DiasIntervaloAtualizacaoContatos ?? 0;
            return DateTime.Parse(linha.ultimaAtualizacaoContato) < DateTime.Today.AddDays(-dias);
        }

        public async Task<bool> validarUsuario(string cpf, DateTime nascimento, string a, string b)
        {
            cpf = Regex.Replace(cpf ?? "", "[^0-9]", "");
            var data = nascimento.ToString("dd/MM/yyyy");
            return ServidorPlano.Ler().beneficiarios.Any(l => l.cpf == cpf && l.dataNascimento == data);
        }

        public async Task<string> alterarDadosDependente(Dependente d)
        {
            var dados = ServidorPlano.Ler();
            var linha = dados.beneficiarios.FirstOrDefault(b => b.id == d.id) ?? throw new Exception("Beneficiário não encontrado.");
            linha.email = d.email;
            linha.telefone = d.telefone;
            linha.celular = d.celular;
            linha.primeiroAcessoApp = false;
            linha.ultimaAtualizacaoContato = DateTime.Today.ToString("yyyy-MM-dd");
            ServidorPlano.Gravar(dados);
            return "Dados alterados com sucesso.";
        }
    }
}
