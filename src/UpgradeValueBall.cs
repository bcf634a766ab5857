/*
 * Sends each nonzero upgrade amount set on this component to the shared UpgradeManager as an
 * additive value for its stat when ApplyUpgrade is called.
 */
using UnityEngine;

public class UpgradeValueBall : MonoBehaviour
{
   public float planeSpeedUpgrade;
   public float planeDistanceUpgrade;
   public float planeWeightUpgrade;
   public int boostStepUpgrade;

   private UpgradeManager upgradeM;
   // Start is called before the first frame update
   void Start()
   {
      // The manager is cached here, so ApplyUpgrade must not run before this Start has run.
      upgradeM = UpgradeManager.Instance;
   }

   public void ApplyUpgrade()
   {
      // A zero amount means no change for that stat, so no call is made for it.
      if (planeSpeedUpgrade != 0)
      {
         upgradeM.AddAdditiveValue(UpgradeManager.SpecType.Speed, planeSpeedUpgrade);
      }
      if (planeDistanceUpgrade != 0)
      {
         upgradeM.AddAdditiveValue(UpgradeManager.SpecType.Distance, planeDistanceUpgrade);
      }
      if (planeWeightUpgrade != 0)
      {
         upgradeM.AddAdditiveValue(UpgradeManager.SpecType.Weight, planeWeightUpgrade);
      }
      if (boostStepUpgrade != 0)
      {
         upgradeM.AddAdditiveValue(UpgradeManager.SpecType.BoostStep, boostStepUpgrade);
      }
   }
}
