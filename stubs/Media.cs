// Stand-in for XNA 3.1's Media and Net namespaces: the game names them but uses nothing in them.
// A namespace is seen from another assembly only through a type in it, so each holds one
// internal marker type.
namespace Microsoft.Xna.Framework.Media { internal static class Unused { } }
namespace Microsoft.Xna.Framework.Net { internal static class Unused { } }
