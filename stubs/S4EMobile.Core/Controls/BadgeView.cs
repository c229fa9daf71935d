// Stand-in for the S4EMobile framework (plan operator's own library): small coloured badge showing a count.
using Xamarin.Forms;

namespace S4EMobile.Core.Controls
{
    public class BadgeView : Frame
    {
        public static readonly BindableProperty TextProperty =
            BindableProperty.Create(nameof(Text), typeof(string), typeof(BadgeView), null,
                propertyChanged: (b, o, n) => ((BadgeView)b).texto.Text = (string)n);

        public static readonly BindableProperty BoxColorProperty =
            BindableProperty.Create(nameof(BoxColor), typeof(Color), typeof(BadgeView), Color.Default,
                propertyChanged: (b, o, n) => ((BadgeView)b).BackgroundColor = (Color)n);

        private readonly Label texto = new Label { TextColor = Color.White, HorizontalOptions = LayoutOptions.Center, VerticalOptions = LayoutOptions.Center };

        public BadgeView()
        {
            Padding = 0;
            HasShadow = false;
            CornerRadius = 8;
            Content = texto;
        }

        public string Text
        {
            get { return (string)GetValue(TextProperty); }
            set { SetValue(TextProperty, value); }
        }

        public Color BoxColor
        {
            get { return (Color)GetValue(BoxColorProperty); }
            set { SetValue(BoxColorProperty, value); }
        }
    }
}
