/*
 * Packs the three size, scale and speed values from the noise options into Vector4 fields, leaving
 * each w at zero.
 */
using UnityEngine;

namespace UnityPostEffecs
{
	public class FNoise
	{
		public Vector4 Size;
		public Vector4 Scale;
		public Vector4 Speed;

		public void Set(DebugOptions.InsFNoise noise)
		{
			Size.Set(noise.Size1, noise.Size2, noise.Size3, 0f);
			Scale.Set(noise.Scale1, noise.Scale2, noise.Scale3, 0f);
			Speed.Set(noise.Speed1, noise.Speed2, noise.Speed3, 0f);
		}
	}
}
