// Stand-in for the DigitalVault plug-in. The game only imports its namespaces (Utilities and
// Serialize) and calls nothing from them, so the namespaces are all there is.
namespace DigitalVault.Utilities
{
    static class NamespaceMarker { }
}

namespace DigitalVault.Serialize
{
    static class NamespaceMarker { }
}
