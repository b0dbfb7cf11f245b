// Stand-in for namespaces that src/ imports but takes nothing from: one empty marker type each.
namespace Immutable { public static class NamespaceMarker { } }
namespace Immutable.Metrics { public static class NamespaceMarker { } }
namespace pumpkin.events { public static class NamespaceMarker { } }
namespace SimpleJSON { public static class NamespaceMarker { } }
namespace Sgp { public static class NamespaceMarker { } }
namespace MoreLinq { public static class NamespaceMarker { } }
