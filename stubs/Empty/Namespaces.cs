// Stand-in for libraries the game imports with `using` but uses nothing from; not the real
// libraries. Empty namespace declarations so the using directives resolve.
namespace DG.Tweening {}
namespace Holoville.HOTween {}
namespace InControl {}
namespace InputPack {}
namespace QuaroMexPlugin {}
namespace TouchScript.Gestures {}
namespace MIVEFEN.AudioFx {}
