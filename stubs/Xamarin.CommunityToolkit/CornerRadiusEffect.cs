// Stand-in for the Xamarin.CommunityToolkit library: the corner-radius effect's attached property (stored on the view).
using Xamarin.Forms;

namespace Xamarin.CommunityToolkit.Effects
{
    public static class CornerRadiusEffect
    {
        public static readonly BindableProperty CornerRadiusProperty =
            BindableProperty.CreateAttached("CornerRadius", typeof(CornerRadius), typeof(CornerRadiusEffect), default(CornerRadius));
    }
}
