// Stand-in for the S4EMobile framework (plan operator's own library): view model of the forgot-password form.
using System;
using System.Text.RegularExpressions;
using System.Windows.Input;
using S4EMobile.Associado.Apis;
using S4EMobile.Core.VIewModels;
using Xamarin.Forms;

namespace S4EMobile.Associado.ViewModels
{
    public class EsqueciMinhaSenhaViewModel : BaseViewModel
    {
        string login;
        public string Login
        {
            get => login;
            set
            {
                login = value;
                OnPropertyChanged();
            }
        }

        public ICommand RecuperarSenha { get; }

        public EsqueciMinhaSenhaViewModel()
        {
            RecuperarSenha = new Command(OnRecuperarSenha);
        }

        public virtual async void OnRecuperarSenha()
        {
            try
            {
                ExibirCaixaProcessamento();
                var res = await new APIEsqueciMinhaSenha().EsqueciSenha(Regex.Replace(Login ?? "", "[^0-9]", ""), false, false, 0, 0);
                await pagina.DisplayAlert(res.Titulo, res.Message, "Ok");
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
