/*
 * Publishes two interactive-effect components through a static Instance, which each Awake
 * overwrites.
 */
using UnityEngine;

public class CameraEffectManager : MonoBehaviour
{
  public BF_InteractiveEffects mainInter;
  public BF_InteractiveEffectsAdditional addInter;
  public static CameraEffectManager Instance { get; private set; }
  private void Awake()
  {
    Instance = this;
  }
}
