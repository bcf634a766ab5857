/*
 * Keeps world coordinates small by moving the player back to the origin once it is more than
 * 150000 units away, and shifting everything else by the same offset. FixedUpdate waits until the
 * Cinemachine brain's live camera is Vcam and no blend is running. It then zeroes damping on
 * Vcam's three orbital rigs, moves the particles, player, scene roots and extra transforms, warps
 * the camera target, and writes back the damping that Start captured. Start must therefore run
 * before any recenter, and CutCinemachine and RestoreCinemachine must bracket the shift.
 */
using System.Collections.Generic;
using System.Linq;
using Cinemachine;
using UnityEngine;

public class FloatingOrigin : MonoBehaviour
{
    /// <summary>
    /// Distance from the origin in world units; a player at (150001, 0, 0) triggers a recenter.
    /// </summary>
    private float distanceOriginThreshold = 150000;
    
    public Transform player;
    public List<Transform> othersToMove;
    public CinemachineFreeLook Vcam;
    public CinemachineBrain brain;
    public List<ParticleSystem> pss;

    /// <summary>
    /// Always the negative of the player's position at the time of the shift, so the player lands
    /// on zero and everything else keeps its position relative to the player.
    /// </summary>
    private Vector3 deltaPosition;
    /// <summary>
    /// Set and cleared within one synchronous call, so a later FixedUpdate never sees it as true.
    /// </summary>
    private bool isRecentering = false;
    /// <summary>
    /// Holds each rig's X/Y/Z damping as a vector: Top is rig 0, Mid is rig 1 and Bot is rig 2.
    /// </summary>
    private Vector3 TopDamping;
    private Vector3 MidDamping;
    private Vector3 BotDamping;
    /// <summary>
    /// Reallocated for each particle system at its own maxParticles size.
    /// </summary>
    private ParticleSystem.Particle[] m_Particles;

    private void Start()
    {
        // These are the only damping values ever written back, so later changes to the rigs'
        // damping are lost at the next recenter.
        TopDamping.x = Vcam.GetRig(0).GetCinemachineComponent<CinemachineOrbitalTransposer>().m_XDamping;
        TopDamping.y = Vcam.GetRig(0).GetCinemachineComponent<CinemachineOrbitalTransposer>().m_YDamping;
        TopDamping.z = Vcam.GetRig(0).GetCinemachineComponent<CinemachineOrbitalTransposer>().m_ZDamping;
        
        MidDamping.x = Vcam.GetRig(1).GetCinemachineComponent<CinemachineOrbitalTransposer>().m_XDamping;
        MidDamping.y = Vcam.GetRig(1).GetCinemachineComponent<CinemachineOrbitalTransposer>().m_YDamping;
        MidDamping.z = Vcam.GetRig(1).GetCinemachineComponent<CinemachineOrbitalTransposer>().m_ZDamping;
        
        BotDamping.x = Vcam.GetRig(2).GetCinemachineComponent<CinemachineOrbitalTransposer>().m_XDamping;
        BotDamping.y = Vcam.GetRig(2).GetCinemachineComponent<CinemachineOrbitalTransposer>().m_YDamping;
        BotDamping.z = Vcam.GetRig(2).GetCinemachineComponent<CinemachineOrbitalTransposer>().m_ZDamping;
    }

    void FixedUpdate()
    {
        if (Vector3.Distance(player.position, Vector3.zero) > distanceOriginThreshold && !isRecentering)
        {
            // When any check fails the shift is skipped and retried on the next fixed step,
            // because the warp is reported only to Vcam.
            if (brain.ActiveVirtualCamera == null) return;
            if (brain.IsBlending) return;
            if (brain.ActiveVirtualCamera.VirtualCameraGameObject != Vcam.gameObject) return;
            
            isRecentering = true;
            CutCinemachine();
            RecenterToOrigin();
            RestoreCinemachine();
        }
    }

    public void RecenterToOrigin()
    {
        // Example: a player at (160000, 0, 20) gives a delta of (-160000, 0, -20).
        deltaPosition = Vector3.zero - player.position;
        
        foreach (var ps in pss)
        {
            // Null systems and systems with no live particles are skipped.
            if (ps != null && ps.particleCount > 0)
            {
                // The buffer holds maxParticles entries, so GetParticles can copy every live
                // particle; count is how many it copied.
                m_Particles = new ParticleSystem.Particle[ps.main.maxParticles];
                int count = ps.GetParticles(m_Particles);

                for (int i = 0; i < count; i++)
                {
                    m_Particles[i].position += deltaPosition;
                }

                // Only the first count entries are written back; the rest of the buffer is ignored.
                ps.SetParticles(m_Particles, count);
            }
        }
        
        player.position = Vector3.zero;
        // The Rigidbody's position is set as well so that the physics body and the transform agree
        // at zero.
        player.GetComponent<Rigidbody>().position = Vector3.zero;
        // This requires a GameManager on the same GameObject; the transform of each of its sR
        // scene roots gets the same delta.
        foreach (var trans in GetComponent<GameManager>().sR.Select(go => go.transform).ToList())
        {
            trans.position += deltaPosition;
        }
        
        // The player must not appear in this list, or it would be moved a second time away from
        // zero.
        foreach (var trans in othersToMove)
        {
            trans.position += deltaPosition;
        }
        
        // Tells Cinemachine the target jumped by delta, so the camera moves with it instead of
        // treating the jump as motion.
        Vcam.OnTargetObjectWarped(player, deltaPosition);
        isRecentering = false;
    }

    /// <summary>
    /// With damping at zero the rigs follow the teleported target at once.
    /// </summary>
    private void CutCinemachine()
    {
        Vcam.GetRig(0).GetCinemachineComponent<CinemachineOrbitalTransposer>().m_XDamping = 0;
        Vcam.GetRig(0).GetCinemachineComponent<CinemachineOrbitalTransposer>().m_YDamping = 0;
        Vcam.GetRig(0).GetCinemachineComponent<CinemachineOrbitalTransposer>().m_ZDamping = 0;
        
        Vcam.GetRig(1).GetCinemachineComponent<CinemachineOrbitalTransposer>().m_XDamping = 0;
        Vcam.GetRig(1).GetCinemachineComponent<CinemachineOrbitalTransposer>().m_YDamping = 0;
        Vcam.GetRig(1).GetCinemachineComponent<CinemachineOrbitalTransposer>().m_ZDamping = 0;
        
        Vcam.GetRig(2).GetCinemachineComponent<CinemachineOrbitalTransposer>().m_XDamping = 0;
        Vcam.GetRig(2).GetCinemachineComponent<CinemachineOrbitalTransposer>().m_YDamping = 0;
        Vcam.GetRig(2).GetCinemachineComponent<CinemachineOrbitalTransposer>().m_ZDamping = 0;
    }
    
    /// <summary>
    /// Writes back the per-rig values that Start captured.
    /// </summary>
    private void RestoreCinemachine()
    {
        Vcam.GetRig(0).GetCinemachineComponent<CinemachineOrbitalTransposer>().m_XDamping =  TopDamping.x;
        Vcam.GetRig(0).GetCinemachineComponent<CinemachineOrbitalTransposer>().m_YDamping =  TopDamping.y;
        Vcam.GetRig(0).GetCinemachineComponent<CinemachineOrbitalTransposer>().m_ZDamping =  TopDamping.z;
        
        Vcam.GetRig(1).GetCinemachineComponent<CinemachineOrbitalTransposer>().m_XDamping = MidDamping.x;
        Vcam.GetRig(1).GetCinemachineComponent<CinemachineOrbitalTransposer>().m_YDamping = MidDamping.y;
        Vcam.GetRig(1).GetCinemachineComponent<CinemachineOrbitalTransposer>().m_ZDamping = MidDamping.z;
        
        Vcam.GetRig(2).GetCinemachineComponent<CinemachineOrbitalTransposer>().m_XDamping = BotDamping.x;
        Vcam.GetRig(2).GetCinemachineComponent<CinemachineOrbitalTransposer>().m_YDamping = BotDamping.y;
        Vcam.GetRig(2).GetCinemachineComponent<CinemachineOrbitalTransposer>().m_ZDamping = BotDamping.z;
    }
}
