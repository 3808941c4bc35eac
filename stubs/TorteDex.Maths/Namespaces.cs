// The maker's maths library also has the namespaces below; src/ imports them (using directives)
// but calls nothing in them, so each only holds a marker type to make the namespace exist.
namespace TorteDex.Maths.Geodesy
{
    internal static class NamespaceMarker { }
}

namespace TorteDex.Maths.Interpolation
{
    internal static class NamespaceMarker { }
}
