using UnityEngine;

/// <summary>
/// Sums proportional, integral and derivative terms. The integral is unbounded, and on the first
/// call the derivative compares against zero.
/// </summary>
public class PIDControllerOld
{
    private float proportionalGain;
    private float integralGain;
    private float derivativeGain;

    private float integralError;
    private float previousError;

    public PIDControllerOld(float pGain, float iGain, float dGain)
    {
        proportionalGain = pGain;
        integralGain = iGain;
        derivativeGain = dGain;
    }

    public float Update(float error, float deltaTime)
    {
        // Proportional term
        float proportional = proportionalGain * error;

        // Integral term
        integralError += error * deltaTime;
        float integral = integralGain * integralError;

        // Derivative term
        float derivative = derivativeGain * (error - previousError) / deltaTime;

        // Calculate the control signal
        float output = proportional + integral + derivative;

        // Save the previous error for the next iteration
        previousError = error;

        return output;
    }
}
