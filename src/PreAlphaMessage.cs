/*
 * Keeps a message object reference, and Start does nothing.
 */
using System.Linq.Expressions;
using UnityEngine;

public class PreAlphaMessage : MonoBehaviour
{
    public GameObject messageGO;
    
    void Start()
    {
        
    }

}
