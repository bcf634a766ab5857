// Stand-in for PI.NGSS's directional soft shadows (not here): a component on the light that is
// switched on and off.
using UnityEngine;

namespace PI.NGSS
{
    public partial class NGSS_Directional : MonoBehaviour { }
}
