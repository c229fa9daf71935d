/*
 * Edits a saved credit card's number, holder name and expiry. On save it strips non-digits from
 * the inputs, asks the payment API for the card brand and checks the fields in order, stopping at
 * the first failure. It then writes the cleaned values back into the PagamentoCartaoCredito it was
 * given and replaces that card's entry in the device card list before closing the page. Any
 * exception is shown as an alert with its message.
 */
using Associado.LanteTro.ViewModels;
using S4EMobile.Associado.Apis;
using S4EMobile.Core.Models;
using System;
using System.Linq;
using System.Text.RegularExpressions;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Associado.LanteTro.Pages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PagEditarCartaoUsuario : ContentPage
    {
        PagamentoCartaoCredito pagamentoCartao;

        public PagEditarCartaoUsuario(PagamentoCartaoCredito pagamentoCartao)
        {
            InitializeComponent();
            this.pagamentoCartao = pagamentoCartao;
            txtNumero.Text = pagamentoCartao.cartao.Numero;
            txtNome.Text = pagamentoCartao.cartao.Nome;
            txtValidade.Text = pagamentoCartao.cartao.Validade;
        }

        async void Salvar_Clicked(object sender, EventArgs e)
        {
            try
            {
                string numero = Regex.Replace(txtNumero.Text ?? "", "[^0-9]", "");
                string validade = Regex.Replace(txtValidade.Text ?? "", "[^0-9]", "");
                // The brand lookup runs only when at least 13 digits remain. Shorter input gives
                // null, which the next check reports as a wrong number, so "4111 1111" (8 digits)
                // never reaches the API.
                BandeiraCartao bandeira = numero.Length >= 13 ? await new APIPagamentoCartao().VerificaBandeiraCartao(numero) : null;

                if (bandeira == null)
                    await DisplayAlert("", "Por favor, preencha o número do cartão corretamente.", "OK");
                else if (string.IsNullOrWhiteSpace(txtNome.Text))
                    await DisplayAlert("", "Por favor, preencha o nome impresso no cartão.", "OK");
                else if (validade.Length != 4 || int.Parse(validade.Substring(0, 2)) is < 1 or > 12)
                    await DisplayAlert("", "Por favor, preencha o mês e ano de vencimento do cartão no formato MM/AA", "OK");
                else
                {
                    pagamentoCartao.cartao.Numero = numero;
                    pagamentoCartao.cartao.Nome = txtNome.Text.Trim().ToUpper();
                    pagamentoCartao.cartao.Validade = validade;
                    pagamentoCartao.cartao.Bandeira = bandeira.ds_bandeira;
                    // A new card gets a fresh id. An existing id is kept, so the filter below
                    // removes the old copy before the edited one is added, leaving no duplicate.
                    pagamentoCartao.Id ??= Guid.NewGuid().ToString();

                    var cartoes = CartoesUsuarioViewModel.CartoesDispositivo().Where(obj => obj.Id != pagamentoCartao.Id).ToList();
                    cartoes.Add(pagamentoCartao);
                    CartoesUsuarioViewModel.SalvarCartoesDispositivo(cartoes);
                    await Navigation.PopAsync();
                }
            }
            catch (Exception ex)
            {
                await DisplayAlert("Erro", ex.Message, "OK");
            }
        }
    }
}
