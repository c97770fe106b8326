// Stand-in for the third-party namespaces src imports but takes nothing from (DOTween, MiniJSON,
// Toast, Mjolnir, Cute2Scene, MU.MessageData, MU.MasterData, DataAnalysys). An empty namespace
// does not reach another assembly's metadata, so each holds one internal marker type to make the
// using compile.
namespace DG.Tweening { internal static class NamespaceMarker { } }
namespace MiniJSON { internal static class NamespaceMarker { } }
namespace Toast { internal static class NamespaceMarker { } }
namespace Mjolnir { internal static class NamespaceMarker { } }
namespace Cute2Scene { internal static class NamespaceMarker { } }
namespace MU.MessageData { internal static class NamespaceMarker { } }
namespace MU.MasterData { internal static class NamespaceMarker { } }
namespace DataAnalysys { internal static class NamespaceMarker { } }
