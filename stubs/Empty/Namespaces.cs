// Stand-in for libraries that src only imports with `using` and never calls: one empty namespace each.
// A namespace without a type is not visible from another assembly, so each holds one internal marker class.
namespace Sirenix.OdinInspector { internal static class NamespaceMarker { } }
namespace MaterialUI { internal static class NamespaceMarker { } }
namespace SG { internal static class NamespaceMarker { } }
namespace ArabicSupport { internal static class NamespaceMarker { } }
namespace Com.LuisPedroFonseca.ProCamera2D { internal static class NamespaceMarker { } }
namespace UnityEngine.EventSystems { internal static class NamespaceMarker { } }
namespace UnityEngine.Networking { internal static class NamespaceMarker { } }
