// Stand-ins for namespaces that the game's scripts only name in a using (Unity.Mathematics, the
// Input System, MG): one internal placeholder type each, so the namespaces exist.
namespace Unity.Mathematics { internal static partial class Placeholder { } }
namespace UnityEngine.InputSystem { internal static partial class Placeholder { } }
namespace UnityEngine.InputSystem.Controls { internal static partial class Placeholder { } }
namespace MG { internal static partial class Placeholder { } }
