// Stand-in for the S4EMobile framework (plan operator's own library): entry with rounded corners.
using Xamarin.Forms;

namespace S4EMobile.Core.Controls
{
    public class S4EEntry : Entry
    {
        public static readonly BindableProperty CornerRadiusProperty =
            BindableProperty.Create(nameof(CornerRadius), typeof(int), typeof(S4EEntry), 0);

        public int CornerRadius
        {
            get { return (int)GetValue(CornerRadiusProperty); }
            set { SetValue(CornerRadiusProperty, value); }
        }
    }
}
