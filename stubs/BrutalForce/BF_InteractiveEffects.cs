// Stand-in for Brutal Force's interactive effects (not here): the top-down capture components keep
// the area size they cover.
using UnityEngine;

public partial class BF_InteractiveEffects : MonoBehaviour
{
    public float size = 25f;

    public void SetNewValues(float newSize) => size = newSize;
}

public partial class BF_InteractiveEffectsAdditional : MonoBehaviour
{
    public float size = 100f;

    public void SetNewValues(float newSize) => size = newSize;
}
