/*
 * Sets this particle system's custom simulation space to the first entry of gM.sR, or to gM's own
 * transform when sR is empty. After that, it moves the space to the last sR entry each time gM
 * raises onNewSceneFinished.
 */
using UnityEngine;

public class PSSetCustomSpace : MonoBehaviour
{
    public GameManager gM;
    void Start()
    {
        ParticleSystem.MainModule main = this.GetComponent<ParticleSystem> ().main;
        if (gM.sR.Count == 0) {
            main.customSimulationSpace = gM.transform;
        } else {
            main.customSimulationSpace = gM.sR [0].transform;
        }
        gM.onNewSceneFinished.AddListener (RefreshSimulationSpace);

    }
    void RefreshSimulationSpace(){
        ParticleSystem.MainModule main = this.GetComponent<ParticleSystem> ().main;
        // Unlike Start, this has no empty check, so sR must hold at least one entry when the event
        // fires.
        main.customSimulationSpace = gM.sR [gM.sR.Count-1].transform;

    }
}
