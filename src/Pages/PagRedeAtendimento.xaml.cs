/*
 * Filter screen for searching the care network by specialty, state, city and neighborhood. The
 * constructor builds a RedeDeAtendimentoViewModel, makes it the binding context, may log the
 * access in the background, and may take its title from the app's menu settings. Each tap handler
 * clears its field and any dependent fields, opens a modal picker, and writes the picked item's
 * name to the label and its id to the view model. The pickers must go in order: city needs a
 * state, and neighborhood needs a city, with an id of 0 meaning nothing is chosen.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using S4EMobile.Core.Controls;
using S4EMobile.Core.Models;
using S4EMobile.Associado.Apis;
using S4EMobile.Associado.Pages;
using S4EMobile.Planos.Associado;
using Associado.LanteTro.ViewModels;


namespace Associado.LanteTro.Pages {
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PagRedeAtendimento : ContentPage {

        /// <summary>
        /// outrosLocais and bairros go straight to the view model; registrarAcesso lets a caller
        /// open the page without logging an access.
        /// </summary>
        public PagRedeAtendimento(bool outrosLocais, bool bairros = false, bool registrarAcesso = true) {
            InitializeComponent();
            NavigationPage.SetBackButtonTitle(this, "");

            if (registrarAcesso) {
                // Runs before redeAtendimento is assigned, which is fine because logging does not
                // touch the view model.
                RegistrarAcesso();
            }
            redeAtendimento = new RedeDeAtendimentoViewModel(outrosLocais, bairros) { pagina = this };
            // If any link of the null-conditional chain is null, or no menu item's Tipo is this
            // page's type, title is null and the title set in XAML stays.
            var title = BaseApp.configuracoes?.aplicacao?.menu?.itens?.FirstOrDefault(obj => obj.Tipo == this.GetType())?.Titulo;
            if (!string.IsNullOrEmpty(title)) {
                Title = title;
            }
            BindingContext = redeAtendimento;
        }

        public void RegistrarAcesso() {
            // The call runs on a pool thread so the constructor does not wait on it; any failure
            // is only written to the console and never reaches the user.
            Task.Run(() => {
                try {
                    new APIAutenticacao().registrarAcesso(2);
                } catch (Exception e) {
                    System.Console.WriteLine(e);
                }
            });
        }

        /// <summary>
        /// Shared by every handler: the pickers write ids here and read earlier choices from it.
        /// </summary>
        public readonly RedeDeAtendimentoViewModel redeAtendimento;

        private async void ProcurarEspecialidade_Tapped(object sender, EventArgs e) {
            try {
                // The field is cleared before the picker opens, so it stays empty unless the
                // handler below runs.
                especialidade.Text = "";
                redeAtendimento.EspecialidadeId = 0;
                var pagina = new EspecialidadePage();
                pagina.ModalHandler += (o, args) => {
                    var esp = (Especialidade)o;
                    especialidade.Text = esp.Nome;
                    redeAtendimento.EspecialidadeId = esp.Id;
                };
                await Navigation.PushModalAsync(pagina);
            } catch (Exception ex) {
                await DisplayAlert("", ex.Message, "Ok");
            }
        }

        /// <summary>
        /// Changing the state clears city and neighborhood too, because both depend on the state.
        /// </summary>
        private async void ProcurarUf_Tapped(object sender, EventArgs e) {
            try {
                uf.Text = "";
                redeAtendimento.UfId = 0;
                cidade.Text = "";
                redeAtendimento.CidadeId = 0;
                bairro.Text = "";
                redeAtendimento.BairroId = 0;
                var pagina = new UfPage();
                pagina.ModalHandler += (o, args) => {
                    var ufs = (Uf)o;
                    uf.Text = ufs.sigla.ToString();
                    redeAtendimento.UfId = ufs.Id;
                };
                await Navigation.PushModalAsync(pagina);
            } catch (Exception ex) {
                await DisplayAlert("", ex.Message, "Ok");
            }
        }

        private async void ProcurarCidade_Tapped(object sender, EventArgs e) {
            try {
                // With no state chosen (UfId 0) the picker does not open and the user is asked to
                // pick a state.
                if (redeAtendimento.UfId != 0) {
                    cidade.Text = "";
                    redeAtendimento.CidadeId = 0;
                    bairro.Text = "";
                    redeAtendimento.BairroId = 0;
                    // The specialty id goes along as well, so the city list can depend on the
                    // chosen specialty.
                    var pagina = new CidadePage(redeAtendimento.UfId, redeAtendimento.EspecialidadeId);
                    pagina.ModalHandler += (o, args) => {
                        Cidade unidade = (Cidade)o;
                        cidade.Text = unidade.Nome;
                        redeAtendimento.CidadeId = unidade.Id;
                    };
                    await Navigation.PushModalAsync(pagina);
                } else {
                    await DisplayAlert("", "Selecione um estado.", "Ok");
                }
            } catch (Exception ex) {
                await DisplayAlert("", ex.Message, "Ok");
            }
        }

        private async void ProcurarBairro_Tapped(object sender, EventArgs e) {
            try {
                // Only the city id is passed, so the neighborhood list depends only on the chosen
                // city.
                if (redeAtendimento.CidadeId != 0) {
                    bairro.Text = "";
                    redeAtendimento.BairroId = 0;
                    var pagina = new BairroPage(redeAtendimento.CidadeId);
                    pagina.ModalHandler += (o, args) => {
                        var bai = (Bairro)o;
                        bairro.Text = bai.Nome;
                        redeAtendimento.BairroId = bai.Id;
                    };
                    await Navigation.PushModalAsync(pagina);
                } else {
                    await DisplayAlert("", "Selecione uma cidade.", "Ok");
                }
            } catch (Exception ex) {
                await DisplayAlert("", ex.Message, "Ok");
            }
        }

        protected override bool OnBackButtonPressed() {
            // Returns the base result unchanged, so back-button handling is the default.
            return base.OnBackButtonPressed();
        }


    }
}
