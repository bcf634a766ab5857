/*
 * Turns player input into aircraft controls: each frame Update reads pitch and roll from the
 * InputManager, toggles thrust, flaps and brakes from keys, and writes a speed, altitude, thrust
 * and brake readout. FixedUpdate then hands these values to the control surfaces, to
 * AircraftPhysics as thrust, and to every wheel as brake torque. Yaw is not set from input here,
 * so it keeps whatever value it is given elsewhere.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class AirplaneController : MonoBehaviour
{
    #region Control surface sensitivities
    /// <summary>
    /// The sensitivities scale the -1..1 inputs before they reach a surface. Flaps use no
    /// sensitivity.
    /// </summary>
    [SerializeField] private float rollControlSensitivity = 0.2f;
    [SerializeField] private float pitchControlSensitivity = 0.2f;
    [SerializeField] private float yawControlSensitivity = 0.2f;
    #endregion

    #region Control surface and wheel assignments

    [SerializeField] private List<AeroSurface> controlSurfaces;
    [SerializeField] private List<WheelCollider> wheels;
    #endregion

    #region Control inputs

    [Range(-1f, 1f)]
    public float Pitch;
    [Range(-1f, 1f)]
    public float Yaw;
    [Range(-1f, 1f)]
    public float Roll;
    [Range(0.0f, 1.0f)]
	public float Flap;
    [SerializeField] private Text displayText;

    /// <summary>
    /// Keys toggle these in Update and FixedUpdate reads them back: thrust is 0 or 1, and brake
    /// torque is 0 or 100.
    /// </summary>
    private float thrustPercent;
    private float brakesTorque;
    #endregion

    #region Cached components

    private AircraftPhysics aircraftPhysics;
    private Rigidbody rb;
	public InputManager inputManager;
    #endregion
    private void Start()
    {
        // Get the components
        aircraftPhysics = GetComponent<AircraftPhysics>();
        rb = GetComponent<Rigidbody>();
    }

    private void Update()
    {
        // Vertical input is negated before it is used as pitch, so an input of 1 gives a Pitch of
        // -1.
        Pitch = -inputManager.GetVerticalMovement();
        Roll = inputManager.GetHorizontalMovement();

        #region Keyboard controls

        // Thrust

        if (Input.GetKeyDown(KeyCode.Space))
        {
            // Each press flips between off and full: any positive value goes to 0, and zero goes
            // to 1.
            thrustPercent = thrustPercent > 0f ? 0f : 1f;
        } 
        // Flaps
        if (Input.GetKeyDown(KeyCode.F))
        {
            Flap = Flap > 0f ? 0f : 0.3f;
        }

        // Brakes

        if (Input.GetKeyDown(KeyCode.B))
        {
            brakesTorque = brakesTorque > 0f ? 0f : 100f;
        }

        // D3 and D4 pad with zeros: a speed of 42.7 m/s is truncated to 42 and shown as 042, and
        // an altitude of 123.9 m is shown as 0123.
        displayText.text = "V: " + ((int)rb.velocity.magnitude).ToString("D3") + " m/s\n";
        displayText.text += "A: " + ((int)transform.position.y).ToString("D4") + " m\n";
        displayText.text += "T: " + ((int)(thrustPercent * 100)).ToString() + "%\n";
        displayText.text += brakesTorque > 0f ? "B: ON" : "B: OFF";
        #endregion
    }

    private void FixedUpdate()
    {
        // Pass input down to control surfaces
        SetControlSurfecesAngles(Pitch, Roll, Yaw, Flap);

        // Pass input to the aircraft physics script
        aircraftPhysics.SetThrustPercent(thrustPercent);

        //Apply brakes to the wheels
        foreach (var wheel in wheels)
        {
            // Every wheel is rewritten each physics step, so a brake toggle takes effect on the
            // next FixedUpdate.
            wheel.brakeTorque = brakesTorque;
            wheel.motorTorque = 0.01f;
        }
    }

    /// <summary>
    /// Each non-null control surface gets the input that matches its InputType, times that input's
    /// sensitivity and the surface's InputMultiplyer. For example, pitch 1 with sensitivity 0.2 and
    /// multiplier -1 gives -0.2.
    /// </summary>
    public void SetControlSurfecesAngles(float pitch, float roll, float yaw, float flap)
    {
        foreach (AeroSurface surface in controlSurfaces)
        {
            if (surface != null && surface.IsControlSurface)
            {
                if (surface.InputType == ControlInputType.Pitch)
                {

                    surface.SetFlapAngle(pitch * pitchControlSensitivity * surface.InputMultiplyer);

                    continue;
                }
                if (surface.InputType == ControlInputType.Roll)
                {

                    surface.SetFlapAngle(roll * rollControlSensitivity * surface.InputMultiplyer);

                    continue;
                }
                if (surface.InputType == ControlInputType.Yaw)
                {

                    surface.SetFlapAngle(yaw * yawControlSensitivity * surface.InputMultiplyer);

                    continue;
                }
                if (surface.InputType == ControlInputType.Flap)
                {

                    // Flap surfaces read the Flap field and apply no sensitivity, so a Flap of 0.3
                    // with multiplier 1 gives 0.3.
                    surface.SetFlapAngle(Flap * surface.InputMultiplyer);

                    continue;
                }
            }
        }
    }

    // This will apply control surface angle changes in the editor
    private void OnDrawGizmos()
    {
        // This runs only outside play mode, so at runtime FixedUpdate alone sets the angles.
        if (!Application.isPlaying)
        {
            SetControlSurfecesAngles(Pitch, Roll, Yaw, Flap);
        }
    }
}
