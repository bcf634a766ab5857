/*
 * Derives sharpen parameters by measuring sample length and sigma in tiles of 2^LOD pixels,
 * precomputing 1/σ and 1/(2σ²), and passing through the unsharp-mask flag and sharpness.
 */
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

		public void Set(DebugOptions.InsSharpen s)
		{
			UnsharpMask = s.UnsharpMask;
			LOD = s.LOD;
			TileSize = 1 << LOD;
			// Clamping to TileSize keeps BlurSize at one or more.
			SampleLen = Mathf.Max(TileSize, s.SampleLen);
			BlurSize = SampleLen / TileSize;
			// SampleLen 20 at LOD 2 with a DomainSigma of 0.5 gives 2.5 tiles.
			var domainSigma = SampleLen * 1f / TileSize * s.DomainSigma;
			InvDomainSigma = 1f / domainSigma;
			DomainVariance = 1f / (domainSigma * domainSigma * 2f);
			DomainBias = s.DomainBias;
			Mean = SampleLen * 0.5f;
			Sharpness = s.Sharpness;
		}
	}
}
