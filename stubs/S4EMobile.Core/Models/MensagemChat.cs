// Stand-in for the S4EMobile framework (plan operator's own library): a chat message.
using System;

namespace S4EMobile.Core.Models
{
    public class MensagemChat
    {
        public bool remetente { get; set; }
        public bool destinatario { get; set; }
        public string textoFormatado { get; set; }
        public DateTime data { get; set; }
    }
}
