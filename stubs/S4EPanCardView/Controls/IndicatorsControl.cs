// Stand-in for the PanCardView library: the carousel's position indicators, as a line of dots.
using System.Linq;
using Xamarin.Forms;

namespace PanCardView.Controls
{
    public class IndicatorsControl : ContentView
    {
        private readonly Label pontos = new Label { HorizontalOptions = LayoutOptions.Center, VerticalOptions = LayoutOptions.End };

        public IndicatorsControl()
        {
            Content = pontos;
        }

        internal void Atualizar(int posicao, int total)
        {
            pontos.Text = string.Join(" ", Enumerable.Range(0, total).Select(i => i == posicao ? "●" : "○"));
        }
    }
}
