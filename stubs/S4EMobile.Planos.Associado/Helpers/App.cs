// Stand-in for the S4EMobile framework (plan operator's own library): error and analytics helper.
using System;
using System.Net.Http;
using System.Threading.Tasks;
using S4EMobile.Associado.Apis;
using Xamarin.Forms;

namespace S4EMobile.Planos.Associado.Helpers
{
    public static class App
    {
        public static HelperApp Helper { get; } = new HelperApp();
    }

    public class HelperApp
    {
        public Task CatchAggregateException(AggregateException ex)
        {
            return ExceptionAsync(ex.InnerException ?? ex, null);
        }

        public Task CatchRequestException(HttpRequestException ex)
        {
            return ExceptionAsync(ex, null);
        }

        public Task ExceptionAsync(Exception ex, string contexto)
        {
            return Application.Current.MainPage.DisplayAlert("Erro", ex.Message, "OK");
        }

        public void AnalyticsTrackEvent(string tela, string acao, string rotulo)
        {
            var dados = ServidorPlano.Ler();
            dados.analytics.Add(new EventoAnalytics { tela = tela, acao = acao, rotulo = rotulo, data = DateTime.Now });
            ServidorPlano.Gravar(dados);
        }
    }
}
