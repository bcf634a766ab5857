/*
 * Declares a class with no fields, properties or methods.
 */
using UnityEngine;
using Cinemachine.Utility;

class CinemachineOrbitTransposer
{
}
