/*
 * Forwards colliders on layer 15 to the assigned CloudPost: entering the trigger calls AddCloud,
 * and leaving calls RemoveCloud with the same collider.
 */
using UnityEngine;

public class CloudPostBalise : MonoBehaviour
{
    public CloudPost cloudPost;

    private void OnTriggerEnter(Collider other)
    {
        if(other.gameObject.layer == 15)
        {
            cloudPost.AddCloud(other);
        }
    }

    private void OnTriggerExit(Collider other)
    {
        if (other.gameObject.layer == 15)
        {
            cloudPost.RemoveCloud(other);
        }
    }
}
