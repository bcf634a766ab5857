/*
 * Forwards SetTheBallFree to its IntroManager's ResumePlay, which releases the player.
 */
using UnityEngine;

public class IntroBalise : MonoBehaviour
{
    public IntroManager introManager;

    public void SetTheBallFree()
    {
        introManager.ResumePlay();
    }
}
