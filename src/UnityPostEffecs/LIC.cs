/*
 * Copies the LIC scale and uses LICSigma both as MaxLen and in the 1/(2σ²) variance term.
 */
using UnityEngine;

namespace UnityPostEffecs
{
	public class LIC
	{
		public float Scale;
		public float MaxLen;
		public float Variance;

		public void Set(DebugOptions debug)
		{
			Scale = debug.LICScale;
			MaxLen = debug.LICSigma;
			Variance = 1f / (debug.LICSigma * debug.LICSigma * 2f);
		}
	}
}
