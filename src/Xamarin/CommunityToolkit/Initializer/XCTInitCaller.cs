/*
 * Exposes XCT.Init() through an instance method on an internal class.
 */
using Xamarin.CommunityToolkit.Helpers;

namespace Xamarin.CommunityToolkit.Initializer
{
  internal sealed class XCTInitCaller
  {
    public void CallInit() => XCT.Init();
  }
}
