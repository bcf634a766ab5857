// Stand-in for Crest's example PaperBoat (the Crest ocean is not here): the boat component the
// player switches on and off.
using UnityEngine;

namespace Crest.Examples
{
    public partial class PaperBoat : MonoBehaviour { }
}

namespace CrestExamples
{
    // Only a using names this namespace.
    internal static partial class Placeholder { }
}
