// Stand-in for the outside control library Lib.Controls.MyControls: the namespace
// Lib.Controls.Event, which the program imports but takes nothing from.
namespace Lib.Controls.Event
{
    internal static class NamespaceMarker
    {
    }
}
