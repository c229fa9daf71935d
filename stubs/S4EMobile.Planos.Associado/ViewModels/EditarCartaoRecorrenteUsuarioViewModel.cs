// Stand-in for the S4EMobile framework (plan operator's own library): view model of the recurring-card edit form.
using System;
using System.Windows.Input;
using S4EMobile.Associado.Apis;
using S4EMobile.Core.Models;
using S4EMobile.Core.VIewModels;
using Xamarin.Forms;

namespace S4EMobile.Planos.Associado.ViewModels
{
    public class EditarCartaoRecorrenteUsuarioViewModel : BaseViewModel
    {
        protected PagamentoCartaoCredito pagamentoCartaoCredito;
        protected string numeroCartaoOfuscado;
        string numeroCartao, nomeImpresso, anoMesVencimento, codigoSegurancaOfuscado, cpfTitularCartao, imagemLogo;
        Color numeroBackGroundColor = Color.Transparent;
        bool numeroInvalido;

        // Shows the stored card masked ('*') until the member types a new number.
        public string NumeroCartaoOfuscado
        {
            get => numeroCartaoOfuscado;
            set
            {
                numeroCartaoOfuscado = value;
                OnPropertyChanged();
            }
        }

        // The stored card's number, kept while the masked one is shown.
        public string NumeroCartao
        {
            get => numeroCartao;
            set
            {
                numeroCartao = value;
                OnPropertyChanged();
            }
        }

        public string NomeImpresso
        {
            get => nomeImpresso;
            set
            {
                nomeImpresso = value;
                OnPropertyChanged();
            }
        }

        public string AnoMesVencimento
        {
            get => anoMesVencimento;
            set
            {
                anoMesVencimento = value;
                OnPropertyChanged();
            }
        }

        public string CodigoSegurancaOfuscado
        {
            get => codigoSegurancaOfuscado;
            set
            {
                codigoSegurancaOfuscado = value;
                OnPropertyChanged();
            }
        }

        public string CpfTitularCartao
        {
            get => cpfTitularCartao;
            set
            {
                cpfTitularCartao = value;
                OnPropertyChanged();
            }
        }

        public Color NumeroBackGroundColor
        {
            get => numeroBackGroundColor;
            set
            {
                numeroBackGroundColor = value;
                OnPropertyChanged();
            }
        }

        public string ImagemLogo
        {
            get => imagemLogo;
            set
            {
                imagemLogo = value;
                OnPropertyChanged();
            }
        }

        public bool NumeroInvalido
        {
            get => numeroInvalido;
            set
            {
                numeroInvalido = value;
                OnPropertyChanged();
            }
        }

        public ICommand EditarCartaoRecorrente { get; }

        public EditarCartaoRecorrenteUsuarioViewModel(PagamentoCartaoCredito pagamentoCartao)
        {
            pagamentoCartaoCredito = pagamentoCartao;
            var cartao = pagamentoCartao.cartao;
            NumeroCartao = cartao.Numero;
            NumeroCartaoOfuscado = cartao.NumeroOfuscado;
            NomeImpresso = cartao.Nome;
            AnoMesVencimento = $"{cartao.ExpiracaoMes}/{cartao.ExpiracaoAno}";
            CodigoSegurancaOfuscado = "***";
            ImagemLogo = cartao.ImagemLogo;
            CpfTitularCartao = cartao.CpfTitular;
            EditarCartaoRecorrente = new Command(OnEditarCartaoRecorrenteAsync);
        }

        public virtual async void OnEditarCartaoRecorrenteAsync()
        {
            try
            {
                ExibirCaixaProcessamento();
                string numero = NumeroCartaoOfuscado.Contains("*") ? NumeroCartao : NumeroCartaoOfuscado.Replace(" ", "");
                string resultado = await new APIPagamentoCartao().AlteraCartaoRecorrente(numero, NomeImpresso.ToUpper(), CpfTitularCartao, "", AnoMesVencimento.Replace("/", ""));
                await pagina.DisplayAlert("", resultado, "OK");
                await pagina.Navigation.PopAsync();
            }
            catch (Exception ex)
            {
                await pagina.DisplayAlert("", ex.Message, "OK");
            }
            finally
            {
                OcultarCaixaProcessamento();
            }
        }
    }
}
