/*
 * Turns rain particles that hit a layer-8 object into pushes on the player's rigidbody plus ink
 * painting, once per collision event.
 */
using System.Collections.Generic;
using UnityEngine;

public class RainCollide : MonoBehaviour
{
    public ParticleSystem part;
    public List<ParticleCollisionEvent> collisionEvents;

    void Start()
    {
        collisionEvents = new List<ParticleCollisionEvent>();
    }

    void OnParticleCollision(GameObject other)
    {
        if(other.gameObject.layer == 8)
        {
            // collisionEvents must already exist from Start. The call fills the list and returns
            // how many entries are valid this time.
            int numCollisionEvents = part.GetCollisionEvents(other, collisionEvents);

            
            for (int i = 0; i < numCollisionEvents; i++)
            {
                // Each hit adds a velocity change of 3 downward and 1 backward along the player's
                // forward direction at the contact point. Five hits in one call add 15 downward in
                // total, plus spin from any off-centre contacts.
                PlayerManager.Instance.rb.AddForceAtPosition((Vector3.down * 3) - (PlayerManager.Instance.rb.transform.forward * 1), collisionEvents[i].intersection, ForceMode.VelocityChange);
                    
                MeshPainter.Instance.PaintInk(Vector3.down, 10);
            }
        }
    }
    
}
