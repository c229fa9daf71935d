// Stand-in for the S4EMobile framework (plan operator's own library): forgot-password API, answered from the data file.
using System;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading.Tasks;

namespace S4EMobile.Associado.Apis
{
    public class APIEsqueciMinhaSenha
    {
        public async Task<RespostaEsqueciSenha> EsqueciSenha(string cpf, bool a, bool b, int c, int d)
        {
            cpf = Regex.Replace(cpf ?? "", "[^0-9]", "");
            var linhas = ServidorPlano.Ler().beneficiarios.Where(l => l.cpf == cpf).ToList();
            if (linhas.Count == 0)
                throw new Exception("CPF não encontrado.");

            var email = linhas.Select(l => l.email).FirstOrDefault(e => !string.IsNullOrEmpty(e));
            if (email == null)
                throw new Exception("E-mail não encontrato em nossa base de dados.");

            var arroba = email.IndexOf('@');
            var visivel = Math.Min(2, Math.Max(arroba, 0));
            var mascarado = email.Substring(0, visivel) + new string('*', Math.Max(arroba - visivel, 0)) + email.Substring(Math.Max(arroba, 0));
            return new RespostaEsqueciSenha { Titulo = "Senha enviada", Message = $"Sua senha foi enviada para o e-mail {mascarado}." };
        }
    }

    public class RespostaEsqueciSenha
    {
        public string Titulo { get; set; }
        public string Message { get; set; }
    }
}
