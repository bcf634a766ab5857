/*
 * Each LateUpdate, casts a ray 50 units down from 20 units above the player. It hits layer 4 and
 * includes triggers. Using the hit object's WaterPositionY, it lifts the active FreeLook camera up
 * and forward until it clears the computed water height.
 */
using Cinemachine;
using UnityEngine;

public class WaterCamCheck : MonoBehaviour
{
  public CinemachineBrain VcamBrain;
  string oldWaterName;
  WaterPositionY oldWaterPos;
  private void LateUpdate()
  {
    CinemachineFreeLook monitoredVcam = VcamBrain.ActiveVirtualCamera as CinemachineFreeLook;
    float distanceFromPlayer = 50f;
    if (Physics.Raycast(PlayerManager.Instance.rb.position + Vector3.up * 20f, -Vector3.up, out RaycastHit hit, distanceFromPlayer, 1 << 4, QueryTriggerInteraction.Collide))
    {
      // The WaterPositionY lookup is cached by object name and repeated only when the name
      // changes.
      if (hit.transform.name != oldWaterName)
      {
        oldWaterName = hit.transform.name;
        oldWaterPos = hit.transform.gameObject.GetComponent<WaterPositionY>();
      }
      Vector3 pos = oldWaterPos.CheckPosition(hit.point);

      pos = oldWaterPos.CheckPosition(monitoredVcam.transform.position - pos);
      // Each step moves the camera 0.25 up and 0.15 forward. With at most ten steps, the lift is
      // capped at 2.5 units per frame.
      for (int i = 0; i < 10; i++)
      {
        if (hit.point.y + pos.y < monitoredVcam.transform.position.y - 0.2f)
        {
          break;
        }
        monitoredVcam.ForceCameraPosition(monitoredVcam.transform.position + Vector3.up * 0.25f + monitoredVcam.transform.forward * 0.15f, monitoredVcam.transform.rotation);
      }
    }

  }




}
