// Stand-in for the PanCardView library: the carousel's arrows; a tap moves the selection one item.
using Xamarin.Forms;

namespace PanCardView.Controls
{
    public abstract class ArrowControl : ContentView
    {
        /// <summary>
        /// ToFadeDuration is only stored, so these arrows never fade out, unlike PanCardView's,
        /// which fade after that many milliseconds.
        /// </summary>
        public static readonly BindableProperty ToFadeDurationProperty =
            BindableProperty.Create(nameof(ToFadeDuration), typeof(int), typeof(ArrowControl), 0);

        protected ArrowControl(string seta, int passo)
        {
            Content = new Label { Text = seta, VerticalOptions = LayoutOptions.Center };
            var toque = new TapGestureRecognizer();
            toque.Tapped += (s, e) => ((CarouselView)Parent).Avancar(passo);
            GestureRecognizers.Add(toque);
        }

        public int ToFadeDuration
        {
            get { return (int)GetValue(ToFadeDurationProperty); }
            set { SetValue(ToFadeDurationProperty, value); }
        }
    }

    public class LeftArrowControl : ArrowControl
    {
        public LeftArrowControl() : base("<", -1)
        {
            HorizontalOptions = LayoutOptions.Start;
        }
    }

    public class RightArrowControl : ArrowControl
    {
        public RightArrowControl() : base(">", 1)
        {
            HorizontalOptions = LayoutOptions.End;
        }
    }
}
