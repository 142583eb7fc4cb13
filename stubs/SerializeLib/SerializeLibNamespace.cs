// Stand-in for the outside SerializeLib library: DCS_100 only names its namespace in a using
// directive and calls none of its members, so this stand-in holds no public API. The internal
// type below exists so that the namespace SerializeLib exists in the assembly.
namespace SerializeLib
{
    internal static class SerializeLibNamespace
    {
    }
}
