/*
 * Holds the player's sound clip lists and a singleton that drives music, ambiance and player
 * effects. Music uses a low and a high source, each with a B partner. SetMusic moves the outgoing
 * clip into the B source at its current playback time and crossfades it out while the new clips
 * fade in. LerpVelocityMusic then blends between the low and high tracks by speed, but only after
 * a SetMusic call gave them different target volumes. SetMenuEffect switches two exposed mixer
 * parameters between two values.
 */
using DG.Tweening;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Clip lists handed to PlayPlayerSfx, which plays one at random; passing an empty list makes that
/// index lookup throw.
/// </summary>
public class PlayerSoundClips : MonoBehaviour
{
    //Saut habituel
    public List<AudioClip> ballJump;

    //Hit un mur ou le sol à la forme boule
    public List<AudioClip> ballHit;

    //Rouler habituellement
    public List<AudioClip> ballRoll;

    //Hit un mur ou le plane à la forme plane
    [Space]
    public List<AudioClip> planeHit;

    //Transformer en plane
    [Space]
    public List<AudioClip> transformationToPlane;

    //Transformer en boule
    public List<AudioClip> transformationToBall;

    //Boost principal
    [Space]
    public List<AudioClip> mainBoost;

    //Boost secondaire
    public List<AudioClip> smallBoost;
}
public class SoundManager : MonoBehaviour
{
    public PlayerSoundClips playerSC;

    #region Singleton

    public static SoundManager Instance { get; private set; }
    #endregion


    [Space]
    public AudioSource musicAssLow;
    public AudioSource musicAssLowB;
    public AudioSource musicAssHigh;
    public AudioSource musicAssHighB;
    public AudioSource ambianceAss;
    public AudioSource playerAss;

    [Space]
    public AudioSource lowWind;
    public AudioSource highWind;
    public AudioSource planeBelow;
    public AudioSource ballRoll;

    private Tween musicTween;

    /// <summary>
    /// Volume both B sources fade out from; it is read from the low source alone.
    /// </summary>
    private float oldVolume = 1f;

    /// <summary>
    /// Target volumes kept for LerpVelocityMusic to blend between after the crossfade.
    /// </summary>
    private float newVolumeLow = 1f;
    private float newVolumeHigh = 1f;

    private bool canChangeVelocityVolume;

    public UnityEngine.Audio.AudioMixer _MasterMixer;

    #region Awake

    void Awake()
    {
        oldVolume = musicAssLow.volume;
        newVolumeLow = musicAssLow.volume;
        newVolumeHigh = musicAssHigh.volume;
        Instance = this;
        SetMenuEffect(0);
    }

    #endregion

    #region Functions

    public void SetMenuEffect(int index)
    {
        // Index 0 sets both mixer parameters to 0; any other index sets both to 5000.
        if (index == 0)
        {
            _MasterMixer.SetFloat("MusicEffect", 0);
            _MasterMixer.SetFloat("AmbianceEffect", 0);
            return;
        }

        _MasterMixer.SetFloat("MusicEffect", 5000);
        _MasterMixer.SetFloat("AmbianceEffect", 5000);

    }

    public void SetMusic(AudioClip musicClipLow, AudioClip musicClipHigh, float musicVolumeLow, float musicVolumeHigh, float timeToLerp, bool isLoop)
    {
        // Kill(true) completes the running crossfade first, so its final volumes are in place
        // before the new snapshot is taken.
        if (musicTween != null)
        {
            if (musicTween.active)
            {
                musicTween.Kill(true);
            }
        }
        oldVolume = musicAssLow.volume;
        newVolumeLow = musicVolumeLow;
        newVolumeHigh = musicVolumeHigh;

        // Copying clip and playback time lets the outgoing track continue from the same point in
        // its B source while it fades.
        musicAssLowB.clip = musicAssLow.clip;
        musicAssLowB.time = musicAssLow.time;
        musicAssLow.clip = musicClipLow;
        musicAssHighB.clip = musicAssHigh.clip;
        musicAssHighB.time = musicAssHigh.time;
        musicAssHigh.clip = musicClipHigh;

        // Equal low and high volumes turn off the speed-based blend in LerpVelocityMusic.
        if (musicVolumeLow != musicVolumeHigh)
        {
            canChangeVelocityVolume = true;
        }

        else
        {
            canChangeVelocityVolume = false;
        }

        // The fade curve is log10(1 + 9x) / log10(10), which rises fast early: at x = 0.5 it is
        // log10(5.5) ≈ 0.74, so the new tracks are at 74% of their target halfway through.
        musicTween = DOTween.To(x =>
        {
            musicAssLow.volume = Mathf.Lerp(0, musicVolumeLow, (Mathf.Log10(1 + x * 9) / Mathf.Log10(10)));
            musicAssLowB.volume = Mathf.Lerp(oldVolume, 0f, (Mathf.Log10(1 + x * 9) / Mathf.Log10(10)));
            musicAssHigh.volume = Mathf.Lerp(0, musicVolumeHigh, (Mathf.Log10(1 + x * 9) / Mathf.Log10(10)));
            musicAssHighB.volume = Mathf.Lerp(oldVolume, 0f, (Mathf.Log10(1 + x * 9) / Mathf.Log10(10)));
        }, 0, 1, timeToLerp);
        
        musicAssLow.volume = musicVolumeLow;
        musicAssLow.clip = musicClipLow;
        musicAssHigh.volume = musicVolumeHigh;
        musicAssHigh.clip = musicClipHigh;

        musicAssLow.Play();
        musicAssLowB.Play();
        musicAssHigh.Play();
        musicAssHighB.Play();

        musicAssLow.loop = isLoop;
        musicAssLowB.loop = isLoop;

        musicAssHigh.loop = isLoop;
        musicAssHighB.loop = isLoop;
    }

    public void SetAmbiance(AudioClip ambianceClip, float ambianceVolume)
    {
        ambianceAss.volume = ambianceVolume;
        ambianceAss.clip = ambianceClip;
        ambianceAss.Play();
    }

    /// <summary>
    /// Integer Random.Range excludes its upper bound, so each index from 0 to Count − 1 can be
    /// picked. The shared source volume is set before PlayOneShot.
    /// </summary>
    public void PlayPlayerSfx(List<AudioClip> playerClips, float clipVolume)
    {
        int index = Random.Range(0,playerClips.Count);
        playerAss.volume = clipVolume;
        playerAss.PlayOneShot(playerClips[index]);
    }

    /// <summary>
    /// Uses Time.deltaTime, so each call moves the volumes by one frame's step toward their speed
    /// targets.
    /// </summary>
    public void LerpVelocityMusic(float velocity)
    {
        float timeToLerp = 1f;
        if(!canChangeVelocityVolume)
        {
            return;
        }
        // Speed 20 maps to 0 and 30 to 1: speed 25 gives 0.5, putting each track at half its
        // target. Mathf.Lerp clamps, so below 20 only the low track plays and above 30 only the
        // high one.
        float lerpState = (velocity - 20) / 10;
        // In ball form the low track alone is targeted, whatever the speed.
        if(PlayerState.Instance.currentState == PlayerState.playerTransformationState.Ball)
        {
            lerpState = 0;
        }
        float lerpedLowVolume = Mathf.Lerp(newVolumeLow, 0, lerpState);
        float lerpedHighVolume = Mathf.Lerp(0, newVolumeHigh, lerpState);

        // With timeToLerp 1, each frame closes deltaTime of the remaining gap, about 1.7% at 60
        // fps.
        musicAssLow.volume = Mathf.Lerp(musicAssLow.volume, lerpedLowVolume, Time.deltaTime / timeToLerp);
        musicAssHigh.volume = Mathf.Lerp(musicAssHigh.volume, lerpedHighVolume, Time.deltaTime / timeToLerp);
    }

    #endregion
}
