/*
 * Acts as one gate of a timed parkour run. When a layer-8 collider enters and this gate is next in
 * order, it reports to ChallengeParkour. Its flags decide whether the run starts, the reward
 * appears, the run succeeds, or the countdown restarts with timerToNext.
 */
using UnityEngine;

public class ChallengeParkourTrigger : MonoBehaviour
{
  public float timerToNext = 20f;
  public bool isStartTrigger;
  public bool isEndTrigger;
  public bool isAlmostEndTrigger;
  public ChallengeParkour challengeParkour;
  public GameObject pSGate;
  public GameObject pSPassed;
  bool isActivated;

  private void Awake()
  {
    pSGate.SetActive(false);
    pSPassed.SetActive(false);
  }

  private void OnTriggerEnter(Collider other)
  {
    // Only colliders on layer 8 count, at the gate that is next in order. isActivated makes each
    // gate fire once until ResetTrigger.
    if (other.gameObject.layer == 8)
    {
      if (!isActivated && challengeParkour.IsNextGate(this))
      {
        isActivated = true;
        ActivateTrigger();
      }
    }
  }

  /// <summary>
  /// Each flag is checked on its own, so one gate can both start the run and restart the countdown.
  /// GatePassed comes last so this gate plays its passing effects before the index moves on. This
  /// method is public, and calling it directly bypasses the isActivated check.
  /// </summary>
  public void ActivateTrigger()
  {
    if (isStartTrigger)
    {
      challengeParkour.StartChallenge();

    }
    if (isAlmostEndTrigger)
    {
      challengeParkour.SpawnReward();
    }
    // The end gate stops the countdown instead of starting a new one.
    if (isEndTrigger)
    {
      challengeParkour.SucceedChallenge();
    }
    else
    {
      challengeParkour.NewTimer(timerToNext);
    }
    challengeParkour.GatePassed();



  }

  /// <summary>
  /// Makes the gate able to fire again and hides its gate effect. pSPassed is left as it is.
  /// </summary>
  public void ResetTrigger()
  {
    isActivated = false;
    pSGate.SetActive(false);
  }

  public void SelectAsNextGate()
  {
    pSGate.SetActive(true);

    pSPassed.SetActive(true);
    pSPassed.GetComponent<ParticleSystem>().Play();
  }

  public void GateActivePassingEffects()
  {
    if (!isEndTrigger)
    {
      pSGate.GetComponent<ParticleSystem>().Stop();
    }
    else
    {
      pSGate.GetComponent<ParticleSystem>().Stop();
    }
  }

}
