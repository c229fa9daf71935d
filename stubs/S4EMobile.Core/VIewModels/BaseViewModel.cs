// Stand-in for the S4EMobile framework (plan operator's own library): base view model.
using System.ComponentModel;
using System.Runtime.CompilerServices;
using Xamarin.Forms;

namespace S4EMobile.Core.VIewModels
{
    public class BaseViewModel : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        public Page pagina { get; set; }

        public void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        public void ExibirCaixaProcessamento()
        {
            if (pagina != null)
                pagina.IsBusy = true;
        }

        public void OcultarCaixaProcessamento()
        {
            if (pagina != null)
                pagina.IsBusy = false;
        }
    }
}
