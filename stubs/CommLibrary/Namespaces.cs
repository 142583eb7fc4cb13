// Stand-in for the outside CommLibrary: the program names the namespaces CommLibrary.Devices and
// CommLibrary.MessageCenter in using directives but uses nothing from them. A namespace exists
// for a referencing assembly only through a type in it, hence one empty marker type each.
namespace CommLibrary.Devices
{
    internal static class NamespaceMarker
    {
    }
}

namespace CommLibrary.MessageCenter
{
    internal static class NamespaceMarker
    {
    }
}
