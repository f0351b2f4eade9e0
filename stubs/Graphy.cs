// Stand-in for the Graphy stats monitor (Tayx.Graphy, .Utils, .Utils.NumString): only named in
// using lines. A namespace reaches another assembly only through a type, hence the internal marker
// (which also declares the enclosing namespaces).
namespace Tayx.Graphy.Utils.NumString
{
    internal static class Marker { }
}
