// Stand-in for the Xamarin.CommunityToolkit library: its start-up call (nothing to prepare on the headless phone).
namespace Xamarin.CommunityToolkit.Helpers
{
    public static class XCT
    {
        public static void Init()
        {
        }
    }
}
