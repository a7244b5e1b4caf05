// Stand-ins for imports that src/ names but never uses: the tween library, the debugger add-on and
// the UI framework. A namespace exists for the compiler only with a type in it, so each holds one
// empty marker type and nothing else.
namespace DG.Tweening { internal static class Marker { } }
namespace Debugger { internal static class Marker { } }
namespace UIFrameWork { internal static class Marker { } }
