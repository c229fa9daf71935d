/*
 * Searches the service network. It checks that a state and a city were chosen when other locations
 * are in use, then queries the API with the four selected ids. It either reports that nothing was
 * found or pushes a results page with the list.
 */
using Associado.LanteTro.Pages;
using S4EMobile.Associado.Apis;
using S4EMobile.Core.VIewModels;
using System;
using System.Windows.Input;
using Xamarin.Forms;

namespace Associado.LanteTro.ViewModels
{
    public class RedeDeAtendimentoViewModel : BaseViewModel
    {
        public int EspecialidadeId { get; set; }
        public int UfId { get; set; }
        public int CidadeId { get; set; }
        public int BairroId { get; set; }

        // Shows the state, city and district fields.
        public bool OutrosLocais { get; }

        public ICommand Procurar { get; }

        public RedeDeAtendimentoViewModel(bool outrosLocais, bool minhaCidade)
        {
            OutrosLocais = outrosLocais;
            Procurar = new Command(OnProcurar);
        }

        private async void OnProcurar()
        {
            try
            {
                // These checks apply only when OutrosLocais is set. An id of 0 counts as not
                // selected, and the state is checked before the city.
                if (OutrosLocais && UfId == 0)
                {
                    await pagina.DisplayAlert("", "Selecione um estado.", "Ok");
                    return;
                }
                if (OutrosLocais && CidadeId == 0)
                {
                    await pagina.DisplayAlert("", "Selecione uma cidade.", "Ok");
                    return;
                }

                // The busy box appears only after validation passes; finally hides it on every
                // path, including the early returns.
                ExibirCaixaProcessamento();
                var lista = await new APIRedeAtendimento().Pesquisar(EspecialidadeId, UfId, CidadeId, BairroId);
                if (lista.Count == 0)
                    await pagina.DisplayAlert("", "Nenhum prestador encontrado.", "Ok");
                else
                    await pagina.Navigation.PushAsync(new RedeAtendimentoFiltroPage(lista));
            }
            catch (Exception ex)
            {
                await pagina.DisplayAlert("Erro", ex.Message, "OK");
            }
            finally
            {
                OcultarCaixaProcessamento();
            }
        }
    }
}
