using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Timed gate run. Gates are passed in list order, each pass restarts the countdown, the end gate
/// stops it, and a timeout fails the run and resets every gate.
/// </summary>
public class ChallengeParkour : MonoBehaviour
{
  public GameObject airBezier;
  public ParticleSystem airBezierPS;
  public GameObject noteReward;
  public List<ChallengeParkourTrigger> triggers;
  private int indexGate;

  private void Awake()
  {
    airBezier.SetActive(false);
    noteReward.SetActive(false);
  }

  private void Start()
  {
    // triggers must hold at least one gate.
    triggers[0].SelectAsNextGate();
  }
  public void StartChallenge()
  {
    airBezier.SetActive(true);
    airBezierPS.Play();
  }
  public void SpawnReward()
  {
    noteReward.SetActive(true);
  }
  Coroutine timerParkour;
  /// <summary>
  /// Only one countdown runs. Each gate pass before the end replaces the previous one with that
  /// gate's timerToNext.
  /// </summary>
  public void NewTimer(float newTime)
  {
    if (timerParkour != null)
    {
      StopCoroutine(timerParkour);
    }
    timerParkour = StartCoroutine(WaitTimer(newTime));
  }
  public void FailChallenge()
  {
    airBezier.SetActive(false);
    noteReward.SetActive(false);
    StartCoroutine(WaitFail());
  }
  public void SucceedChallenge()
  {
    airBezier.SetActive(false);
    if (timerParkour != null)
    {
      StopCoroutine(timerParkour);
    }
  }

  public bool IsNextGate(ChallengeParkourTrigger gate)
  {
    return indexGate < triggers.Count && triggers[indexGate] == gate;
  }

  public void GatePassed()
  {
    triggers[indexGate].GateActivePassingEffects();
    indexGate++;
    // After the last gate, indexGate equals Count and no gate is highlighted.
    if (indexGate < triggers.Count)
    {
      triggers[indexGate].SelectAsNextGate();
    }
  }

  private void ResetAllTriggers()
  {
    foreach (var trigger in triggers)
    {
      trigger.ResetTrigger();
    }
    indexGate = 0;
    // A failed run restarts from the first gate.
    triggers[indexGate].SelectAsNextGate();
  }

  private IEnumerator WaitTimer(float timer)
  {
    yield return new WaitForSeconds(timer);
    FailChallenge();
  }
  private IEnumerator WaitFail()
  {
    ResetAllTriggers();
    yield return new WaitForSeconds(2f);
  }


}
