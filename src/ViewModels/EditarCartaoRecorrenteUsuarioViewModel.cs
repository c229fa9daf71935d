/*
 * Overrides the base edit action for a recurring credit card: it checks the on-screen card fields,
 * writes them into the card held by the base view model, and sends them to
 * APIPagamentoCartao.AlteraCartaoRecorrente. The processing box is shown first and is hidden in
 * the finally block on every path, including the alerts for failed checks.
 */
using S4EMobile.Associado.Apis;
using S4EMobile.Associado.ViewModels;
using S4EMobile.Core.Models;
using S4EMobile.Planos.Associado.ViewModels;
using System;
using Xamarin.Forms;

namespace Associado.LanteTro.ViewModels
{
    public class EditarCartaoRecorrenteUsuarioViewModel : S4EMobile.Planos.Associado.ViewModels.EditarCartaoRecorrenteUsuarioViewModel
    {
        public EditarCartaoRecorrenteUsuarioViewModel(PagamentoCartaoCredito pagamentoCartao) : base(pagamentoCartao)
        {

        }

        public async override void OnEditarCartaoRecorrenteAsync()
        {
            try
            {
                ExibirCaixaProcessamento();

                // Spaces are stripped before the length check, so "4111 1111 1111 1111" becomes 16
                // digits and passes, while anything under 13 characters is rejected.
                if (string.IsNullOrEmpty(this.NumeroCartaoOfuscado) || this.NumeroCartaoOfuscado.Replace(" ", "").Length < 13)
                {
                    await pagina.DisplayAlert("", "Por favor, preencha o número do cartão corretamente.", "OK");
                }
                else if (string.IsNullOrEmpty(this.NomeImpresso))
                {
                    await pagina.DisplayAlert("", "Por favor, preencha o nome impresso no cartão.", "OK");
                }
                else if (string.IsNullOrEmpty(this.AnoMesVencimento) || this.AnoMesVencimento.Replace("/", "").Length < 4)
                {
                    await pagina.DisplayAlert("", "Por favor, preencha o mês e ano de vencimento do cartão no formato MM/AA", "OK");
                }
                else
                {
                    // The values below are written onto the card inside the pagamentoCartaoCredito
                    // held by the base class.
                    PagamentoCartaoCredito novoCartao = pagamentoCartaoCredito;
                    novoCartao.cartao.Validade = !string.IsNullOrEmpty(this.AnoMesVencimento) ? this.AnoMesVencimento.Replace("/", "") : "NULL";
                    novoCartao.cartao.Nome = !string.IsNullOrEmpty(this.NomeImpresso) ? this.NomeImpresso.ToUpper() : "NULL";
                    // A number field with no '*' is sent as typed; a masked value falls back to
                    // NumeroCartao with spaces removed.
                    novoCartao.cartao.Numero = (!string.IsNullOrEmpty(this.numeroCartaoOfuscado)) && !(this.numeroCartaoOfuscado.Contains("*")) ? this.numeroCartaoOfuscado : !string.IsNullOrEmpty(this.NumeroCartao) ? this.NumeroCartao.Replace(" ", "") : "NULL";
                    novoCartao.cartao.CpfTitular = !string.IsNullOrEmpty(this.CpfTitularCartao) ? this.CpfTitularCartao.Replace(".", "").Replace("-", "") : "NULL";

                    // The fourth argument is always an empty string, and the server's reply text
                    // is shown to the user as it comes back.
                    string result = await new APIPagamentoCartao().AlteraCartaoRecorrente(novoCartao.cartao.Numero, novoCartao.cartao.Nome, novoCartao.cartao.CpfTitular, "", novoCartao.cartao.Validade);
                    await pagina.DisplayAlert("", result, "Ok");
                    // The page is closed only after a reply was received; a thrown error goes to
                    // the catch, which shows the message and keeps the page open.
                    await pagina.Navigation.PopAsync();
                }
            }
            catch (Exception ex)
            {
                await pagina.DisplayAlert("", ex.Message, "Ok");
            }
            finally
            {
                OcultarCaixaProcessamento();
            }

        }
    }
}
