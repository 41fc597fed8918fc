// Stand-ins for vendor SDK namespaces that src only names in `using` lines (Facebook SDK, Elephant SDK).
// A namespace exists in a compiled assembly only through a type, hence one internal marker each.
namespace Facebook.Unity { internal static class NamespaceMarker { } }
namespace ElephantSDK { internal static class NamespaceMarker { } }
