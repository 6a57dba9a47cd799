// Stand-ins for three libraries (a tweening library, a lobby library, a UI kit's settings) whose
// namespaces the game scripts only import. Plain stand-ins, not the real libraries: nothing is used
// from them, so each namespace is declared empty (enough for a `using` in the same compilation).

namespace DG.Tweening { }

namespace Photon.LiteLobby { }

namespace UICoreKitSettings { }
