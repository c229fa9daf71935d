/*
 * Drives a cards screen with two tabs: the recurring card kept by the server and the cards saved
 * on the device. LoadUsuario asks the payment API whether recurring cards are allowed and for the
 * current recurring card, then reads the device list from Preferences as JSON. Switching tabs only
 * flips a flag and raises notifications for the colour, font and visibility properties derived
 * from it. Removing a card rewrites the whole device list. Adding a recurring card pushes a page
 * type taken from the configuration.
 */
using S4EMobile.Associado.Apis;
using S4EMobile.Core;
using S4EMobile.Core.Models;
using S4EMobile.Core.VIewModels;
using S4EMobile.Planos.Associado;
using S4EMobile.PlanosAssociado.ModelView;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Text.Json;
using System.Threading.Tasks;
using System.Windows.Input;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace Associado.LanteTro.ViewModels
{
    public class CartoesUsuarioViewModel : BaseViewModel
    {
        public PacienteModel Titular { get; set; }
        public bool Teste { get; set; }
        public PageService PageService { get; } = new PageService();

        private bool permiteCartaoRecorrente, recorrente, possuiCartaoRecorrenteCadastrado;
        /// <summary>
        /// Also notifies MenuCartoesPadrao, because that property is derived from this value and
        /// the UI would not refresh it otherwise.
        /// </summary>
        public bool PermiteCartaoRecorrente { get => permiteCartaoRecorrente; set { permiteCartaoRecorrente = value; OnPropertyChanged(); OnPropertyChanged(nameof(MenuCartoesPadrao)); } }
        public bool MenuCartoesPadrao => !PermiteCartaoRecorrente;

        /// <summary>
        /// Raising IsVisibleBtnAddRecorrente hides the add button whenever a recurring card exists.
        /// </summary>
        public bool PossuiCartaoRecorrenteCadastrado { get => possuiCartaoRecorrenteCadastrado; set { possuiCartaoRecorrenteCadastrado = value; OnPropertyChanged(); OnPropertyChanged(nameof(IsVisibleBtnAddRecorrente)); } }
        public bool IsVisibleBtnAddRecorrente => !PossuiCartaoRecorrenteCadastrado;

        private PagamentoCartaoCredito cartaoRecorrente;
        public PagamentoCartaoCredito CartaoRecorrente { get => cartaoRecorrente; set { cartaoRecorrente = value; OnPropertyChanged(); } }

        private ObservableCollection<PagamentoCartaoCredito> pagamentocartaoCredito = new ObservableCollection<PagamentoCartaoCredito>();
        public ObservableCollection<PagamentoCartaoCredito> PagamentocartaoCredito { get => pagamentocartaoCredito; set { pagamentocartaoCredito = value; OnPropertyChanged(); } }

        // The selected tab's header is coloured, bold and underlined.
        public bool IsVisibleRecorrente => recorrente;
        public bool IsVisibleArmazenadosDispositivo => !recorrente;
        /// <summary>
        /// Reads the configured default colour on every access; the active tab's text and underline
        /// both use it.
        /// </summary>
        public Color BackgroundColorBtn => Color.FromHex(BaseApp.configuracoes.aplicacao.corPadrao);
        public Color CorTextoRecorrente => recorrente ? BackgroundColorBtn : Color.Gray;
        public Color CorTextoArmazenadosDispositivo => recorrente ? Color.Gray : BackgroundColorBtn;
        public FontAttributes FontAtributesRecorrente => recorrente ? FontAttributes.Bold : FontAttributes.None;
        public FontAttributes FontAtributesArmazenadosDispositivo => recorrente ? FontAttributes.None : FontAttributes.Bold;
        public Color BackgroundColorLineRecorrente => recorrente ? BackgroundColorBtn : Color.Transparent;
        public Color BackgroundColorLineArmazenadosDispositivo => recorrente ? Color.Transparent : BackgroundColorBtn;

        public ICommand ClickRecorrente { get; }
        public ICommand ClickArmazenadosDispositivo { get; }
        public ICommand AddCartao { get; set; }
        public ICommand AddCartaoRecorrente { get; }
        public ICommand RemoveCartao { get; }

        public CartoesUsuarioViewModel()
        {
            ClickRecorrente = new Command(() => SelecionaAba(true));
            ClickArmazenadosDispositivo = new Command(() => SelecionaAba(false));
            // Removes the card from the bound collection first and then saves the whole
            // collection, so the stored JSON matches the list on screen.
            RemoveCartao = new Command<PagamentoCartaoCredito>(cartao =>
            {
                PagamentocartaoCredito.Remove(cartao);
                SalvarCartoesDispositivo(PagamentocartaoCredito);
            });
            AddCartaoRecorrente = new Command(async () =>
            {
                // If a recurring card is on record, the configured edit page type is created with
                // that card as its constructor argument. Otherwise the configured registration
                // page is created with no arguments. Activator throws if the type has no matching
                // constructor.
                var tipo = PossuiCartaoRecorrenteCadastrado ? BaseApp.configuracoes.pagEditaCartaoRecorrenteUsuario : BaseApp.configuracoes.pagCadastroCartaoRecorrente;
                await PageService.PushAsync(PossuiCartaoRecorrenteCadastrado ? (Page)Activator.CreateInstance(tipo, CartaoRecorrente) : (Page)Activator.CreateInstance(tipo));
            });
            // recorrente defaults to false, so without this call the device tab would be shown
            // first.
            SelecionaAba(true);
        }

        /// <summary>
        /// The tab properties are computed from recorrente, so setting the flag alone would not
        /// refresh the view; each one is raised by name.
        /// </summary>
        private void SelecionaAba(bool aba)
        {
            recorrente = aba;
            foreach (var nome in new[] { nameof(IsVisibleRecorrente), nameof(IsVisibleArmazenadosDispositivo), nameof(CorTextoRecorrente), nameof(CorTextoArmazenadosDispositivo),
                nameof(FontAtributesRecorrente), nameof(FontAtributesArmazenadosDispositivo), nameof(BackgroundColorLineRecorrente), nameof(BackgroundColorLineArmazenadosDispositivo) })
                OnPropertyChanged(nome);
        }

        /// <summary>
        /// Awaits the two API calls in order. It then replaces the device collection with a new
        /// instance so that the setter notifies the binding.
        /// </summary>
        public async Task LoadUsuario()
        {
            var api = new APIPagamentoCartao();
            PermiteCartaoRecorrente = await api.PermiteCartaoRecorrente();
            CartaoRecorrente = await api.RecuperarCartaoRecorrente();
            PossuiCartaoRecorrenteCadastrado = CartaoRecorrente != null;
            PagamentocartaoCredito = new ObservableCollection<PagamentoCartaoCredito>(CartoesDispositivo());
        }

        // Cards saved on the device live in the phone's store.
        public static List<PagamentoCartaoCredito> CartoesDispositivo()
        {
            // Uses "[]" as the default for the key, so a first run gives an empty list instead of
            // null.
            return JsonSerializer.Deserialize<List<PagamentoCartaoCredito>>(Preferences.Get("cartoes", "[]"));
        }

        public static void SalvarCartoesDispositivo(IEnumerable<PagamentoCartaoCredito> cartoes)
        {
            // Overwrites the whole stored list each time; this JSON is what CartoesDispositivo
            // reads back.
            Preferences.Set("cartoes", JsonSerializer.Serialize(cartoes));
        }
    }
}
