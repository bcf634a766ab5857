/*
 * Destroys its own GameObject in Awake, so nothing on it runs afterward.
 */
using UnityEngine;

public class RemoveCamOnStart : MonoBehaviour
{

  private void Awake()
  {
    Destroy(gameObject);
  }


}
