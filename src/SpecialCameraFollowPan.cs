/*
 * Moves this object by the same distance the followed transform moved since the previous frame,
 * keeping the offset between them fixed.
 */
using UnityEngine;

public class SpecialCameraFollowPan : MonoBehaviour
{
    public Transform trToFollow;

    private Vector3 oldPosFollow = Vector3.zero;
    private void Update()
    {
        if (oldPosFollow == Vector3.zero)
        {
            oldPosFollow = trToFollow.position;
        }
        Vector3 movementAmount = trToFollow.position - oldPosFollow;
        transform.position += movementAmount;
        oldPosFollow = trToFollow.position;
    }

}
