// Stand-in for the SimpleJSON plug-in. The game only imports its namespace and calls nothing from it,
// so the namespace is all there is.
namespace SimpleJSON
{
    static class NamespaceMarker { }
}
