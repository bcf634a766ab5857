using UnityEngine;

namespace UnityPostEffecs
{
	public class Sharpen
	{
		public bool UnsharpMask;
		public int LOD;
		public int TileSize;
		public int SampleLen;
		public int BlurSize;
		public float InvDomainSigma;
		public float DomainVariance;
		public float DomainBias;
		public float Mean;
		public float Sharpness;

		/// <summary>
		/// This uses the same derivation as GBlur but builds no precomputed tables.
		/// </summary>
		public void Set(DebugOptions.InsSharpen s)
		{
			UnsharpMask = s.UnsharpMask;
			LOD = s.LOD;
			var x = 1 << LOD;
			TileSize = x;
			SampleLen = Mathf.Max(x, s.SampleLen);
			BlurSize = SampleLen / x;
			// SampleLen 20 at LOD 2 with sigma 0.5 gives num 2.5.
			var num = SampleLen * 1f / x * s.DomainSigma;
			InvDomainSigma = 1f / num;
			DomainVariance = 1f / (num * num * 2f);
			DomainBias = s.DomainBias;
			Mean = SampleLen * 0.5f;
			Sharpness = s.Sharpness;
		}
	}
}
