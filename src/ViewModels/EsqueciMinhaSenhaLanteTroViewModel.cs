/*
 * Handles "forgot my password" for a CPF login in two modes, switched by ValidarDataNascimento. In
 * the first mode, APIEsqueciMinhaSenha is asked to recover the password, and its reply is shown
 * before the popup closes. If that call fails with the "e-mail not found" message, the view model
 * switches to the second mode. There, the user's date of birth is checked through APIAutenticacao.
 * On success, the app root is replaced with a password-change page.
 */
using System;
using System.Globalization;
using System.Text.RegularExpressions;
using S4EMobile.Associado.Apis;
using S4EMobile.Associado.Pages;
using Xamarin.Forms;
using Rg.Plugins.Popup.Services;
using S4EMobile.Associado.ViewModels;

namespace Associado.LanteTro.ViewModels
{
    public class EsqueciMinhaSenhaLanteTroViewModel : S4EMobile.Associado.ViewModels.EsqueciMinhaSenhaViewModel
    {
        private bool validarDataNascimento;
        /// <summary>
        /// Bound flag that selects the birth-date flow; it becomes true in the catch below when the
        /// e-mail lookup fails.
        /// </summary>
        public bool ValidarDataNascimento
        {
            get => validarDataNascimento;
            set
            {
                validarDataNascimento = value;
                OnPropertyChanged("ValidarDataNascimento");
            }

        }

        private string dataNascimento;

        /// <summary>
        /// Expected as dd/MM/yyyy text, for example "31/12/1990"; it is parsed only in the second
        /// mode.
        /// </summary>
        public string DataNascimento
        {
            get => dataNascimento;
            set
            {
                dataNascimento = value;
                OnPropertyChanged("DataNascimento");
            }
        }

        public override async void OnRecuperarSenha()
        {
            // This return happens before the processing box is shown, so nothing needs to be
            // hidden.
            if (string.IsNullOrWhiteSpace(Login))
            {
                await pagina.DisplayAlert("Erro", "O Campo CPF deve ser preenchido.", "Ok");
                return;
            }

            try
            {
                ExibirCaixaProcessamento();
                if (!ValidarDataNascimento)
                {
                    // The regex keeps only digits and commas, so "123.456.789-09" is sent as
                    // "12345678909".
                    var res =
                        await new APIEsqueciMinhaSenha().EsqueciSenha(Regex.Replace(Login, "[^0-9,]", ""), false, false, 0,
                            0);

                    await pagina.DisplayAlert(res.Titulo, res.Message, "Ok");
                    await PopupNavigation.Instance.PopAsync();
                }
                else
                {
                    var apiLogin = new APIAutenticacao();

                    DateTime dataNas;
                    if (!DateTime.TryParseExact(dataNascimento, "dd/MM/yyyy", CultureInfo.CreateSpecificCulture("pt-BR"),
                        DateTimeStyles.None, out dataNas))
                    {
                        throw new Exception("Data de nascimento inválida.");
                    }

                    var res = await apiLogin.validarUsuario(Regex.Replace(Login, "[^0-9,]", ""), dataNas, "", "");

                    if (res)
                    {
                        // Passes the first six kept characters as the second argument, for example
                        // "123456" from the example above. A login with fewer than six digits
                        // makes Substring throw, and the catch shows that as an alert.
                        Application.Current.MainPage = new NavigationPage(new PagTrocarSenha(Login, Regex.Replace(Login, "[^0-9,]", "").Substring(0, 6), true, true));
                        await PopupNavigation.Instance.PopAsync();
                    }
                    else
                    {
                        throw new Exception("Informações inválidas.");
                    }
                }

            }
            catch (Exception ex)
            {
                // Matching is done on this exact message text. When it matches, the screen
                // switches to the birth-date mode silently, and the finally block still hides the
                // processing box.
                if (ex != null && ex.Message.Contains("E-mail não encontrato em nossa base de dados."))
                {
                    ValidarDataNascimento = true;
                    return;
                }
                await pagina.DisplayAlert("", ex.Message, "Ok");
            }
            finally
            {
                OcultarCaixaProcessamento();
            }

        }
    }
}
