// Stand-in for the CarouselView.FormsPlugin plug-in: event argument types the app's handlers declare.
using System;

namespace CarouselView.FormsPlugin.Abstractions
{
    public class PositionSelectedEventArgs : EventArgs
    {
    }

    public class ScrolledEventArgs : EventArgs
    {
    }
}
