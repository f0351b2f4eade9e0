// Stand-in for Unity's standard water assets (UnityStandardAssets.Water): only named in a using
// line. A namespace reaches another assembly only through a type, hence the internal marker.
namespace UnityStandardAssets.Water
{
    internal static class Marker { }
}
