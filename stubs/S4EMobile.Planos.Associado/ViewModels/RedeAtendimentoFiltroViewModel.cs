// Stand-in for the S4EMobile framework (plan operator's own library): view model of the provider-network search results.
using System.Collections.Generic;
using System.Collections.ObjectModel;
using S4EMobile.Core.Models;
using S4EMobile.Core.VIewModels;

namespace S4EMobile.Associado.ViewModels
{
    public class RedeAtendimentoFiltroViewModel : BaseViewModel
    {
        public ObservableCollection<RedeAtendimento> RedeAtendimentoCollection { get; }

        // The second argument's meaning is not known from the callers (always true); it is not used.
        public RedeAtendimentoFiltroViewModel(List<RedeAtendimento> lista, bool b)
        {
            RedeAtendimentoCollection = new ObservableCollection<RedeAtendimento>(lista);
        }
    }
}
