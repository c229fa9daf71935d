// Stand-in for the S4EMobile framework (plan operator's own library): the app's settings.
using System;
using S4EMobile.Core.Models;

namespace S4EMobile.Core.Configuracao
{
    public class Configuracoes
    {
        public bool usarTabbedPage { get; set; }
        public bool usarMasterPage { get; set; }
        public Type paginaMaster { get; set; }
        public Type paginaPrincipal { get; set; }
        public Type paginaInicial { get; set; }
        public Type paginaLogin { get; set; }
        public Type paginaSplash { get; set; }
        public Type pagContato { get; set; }
        public Type paginaDependentes { get; set; }
        public Type paginaCarteira { get; set; }
        public Type pagRedeDeAtendimento { get; set; }
        public Type pagCadastroCartaoRecorrente { get; set; }
        public Type pagEditaCartaoRecorrenteUsuario { get; set; }
        public Type pagCartoesUsuario { get; set; }
        public Type pagFaturas { get; set; }
        public Type pagAtualizarContato { get; set; }
        public string webApi { get; set; }
        public string webApp { get; set; }
        public string webApiV2 { get; set; }
        public string webApiPlano { get; set; }
        public string conhecaoNos { get; set; }
        public string linkDeInclusao { get; set; }
        public bool? desejoClinicas { get; set; }
        public bool AtualizacaoContatosApenasTitular { get; set; }
        public Aplicacao aplicacao { get; set; }
        public ConfigApp ConfigApp { get; set; }
    }
}
