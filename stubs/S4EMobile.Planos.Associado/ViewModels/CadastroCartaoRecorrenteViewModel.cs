// Stand-in for the S4EMobile framework (plan operator's own library): view model of the recurring-card registration form.
using System;
using System.Text.RegularExpressions;
using System.Windows.Input;
using S4EMobile.Associado.Apis;
using S4EMobile.Core.VIewModels;
using Xamarin.Forms;

namespace S4EMobile.Planos.Associado.ViewModels
{
    public class CadastroCartaoRecorrenteViewModel : BaseViewModel
    {
        string numeroCartao, nomeImpresso, anoMesVencimento, codigoSeguranca, imagemLogo;
        Color numeroBackGroundColor = Color.Transparent;
        bool numeroInvalido;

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

        public string CodigoSeguranca
        {
            get => codigoSeguranca;
            set
            {
                codigoSeguranca = value;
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

        public ICommand AdicionarCartaoRecorrente { get; }

        public CadastroCartaoRecorrenteViewModel()
        {
            AdicionarCartaoRecorrente = new Command(OnAdicionarCartaoRecorrente);
        }

        async void OnAdicionarCartaoRecorrente()
        {
            try
            {
                ExibirCaixaProcessamento();
                var api = new APIPagamentoCartao();
                string numero = (NumeroCartao ?? "").Replace(" ", "");
                string mensagem = null;
                if (numero.Length < 13)
                {
                    mensagem = "Por favor, preencha o número do cartão corretamente.";
                }
                else if (string.IsNullOrWhiteSpace(NomeImpresso))
                {
                    mensagem = "Por favor, preencha o nome impresso no cartão.";
                }
                else if (!Regex.IsMatch(AnoMesVencimento ?? "", "^(0[1-9]|1[0-2])/[0-9]{2}$"))
                {
                    mensagem = "Por favor, preencha o mês e ano de vencimento do cartão no formato MM/AA";
                }
                else if (!Regex.IsMatch(CodigoSeguranca ?? "", "^[0-9]{3,4}$"))
                {
                    mensagem = "Por favor, preencha o código de segurança.";
                }
                else if (await api.VerificaBandeiraCartao(numero) == null)
                {
                    mensagem = "Cartão inválido.";
                }
                if (mensagem != null)
                {
                    await pagina.DisplayAlert("", mensagem, "OK");
                    return;
                }
                string resultado = await api.CadastraCartaoRecorrente(numero, NomeImpresso.ToUpper(), BaseApp.usuarioLogado.cpf, CodigoSeguranca, AnoMesVencimento.Replace("/", ""));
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
