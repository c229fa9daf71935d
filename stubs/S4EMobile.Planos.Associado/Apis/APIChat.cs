// Stand-in for the AIDÊ chat service: replies by matching the message's words against the data file's chat entries.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using S4EMobile.Core.Models;

namespace S4EMobile.Associado.Apis
{
    public class APIChat
    {
        public async Task<List<MensagemChat>> Conversa()
        {
            var dados = ServidorPlano.Ler();
            var id = dados.Logado().id;
            return dados.conversas.FirstOrDefault(c => c.codigoDependente == id)?.mensagens ?? new List<MensagemChat>();
        }

        public async Task<MensagemChat> EnviarMensagem(string texto)
        {
            var dados = ServidorPlano.Ler();
            var id = dados.Logado().id;
            var palavras = Regex.Split(SemAcento(texto), "[^a-z0-9]+");
            var entrada = dados.chat.entradas.FirstOrDefault(e => e.palavras.Any(p => palavras.Contains(SemAcento(p))));
            var resposta = new MensagemChat { destinatario = true, textoFormatado = entrada?.resposta ?? dados.chat.padrao, data = DateTime.Now };

            var conversa = dados.conversas.FirstOrDefault(c => c.codigoDependente == id);
            if (conversa == null)
            {
                conversa = new Conversa { codigoDependente = id };
                dados.conversas.Add(conversa);
            }
            conversa.mensagens.Add(new MensagemChat { remetente = true, textoFormatado = texto, data = DateTime.Now });
            conversa.mensagens.Add(resposta);
            ServidorPlano.Gravar(dados);
            return resposta;
        }

        static string SemAcento(string texto)
        {
            var letras = (texto ?? "").ToLowerInvariant().Normalize(NormalizationForm.FormD)
                .Where(c => CharUnicodeInfo.GetUnicodeCategory(c) != UnicodeCategory.NonSpacingMark);
            return new string(letras.ToArray());
        }
    }
}
