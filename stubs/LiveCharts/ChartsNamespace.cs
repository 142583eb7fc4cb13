// Stand-in for the LiveCharts library: the namespace LiveCharts.Charts, which the program
// imports but takes nothing from.
namespace LiveCharts.Charts
{
    internal static class NamespaceMarker
    {
    }
}
