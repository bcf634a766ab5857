/*
 * When a layer-8 collider enters its trigger, this object is reparented under the player's
 * transform.
 */
using UnityEngine;

public class CloudParticleFollow : MonoBehaviour
{
  public ParticleSystem ps;

  private void OnTriggerEnter(Collider other)
  {
    if (other.gameObject.layer == 8)
    {
      BindToPlayer();
    }
  }

  private void BindToPlayer()
  {
    transform.parent = PlayerManager.Instance.transform;
  }


}
