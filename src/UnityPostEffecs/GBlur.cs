/*
 * Turns Gaussian blur options into kernel parameters measured in tiles of 2^LOD pixels, and when
 * the BlurSize by BlurSize grid fits the 256-entry arrays, fills per-tap offset and weight tables.
 */
using UnityEngine;

namespace UnityPostEffecs
{
	public class GBlur
	{
		public int LOD;
		public int TileSize;
		public int SampleLen;
		public int BlurSize;
		public float InvDomainSigma;
		public float DomainVariance;
		public float DomainBias;
		public float Mean;

		public void Set(DebugOptions.InsGBlur gb)
		{
			LOD = gb.LOD;
			TileSize = 1 << LOD;
			SampleLen = Mathf.Max(TileSize, gb.SampleLen);
			BlurSize = SampleLen / TileSize;
			var domainSigma = SampleLen * 1f / TileSize * gb.DomainSigma;
			InvDomainSigma = 1f / domainSigma;
			DomainVariance = 1f / (domainSigma * domainSigma * 2f);
			DomainBias = gb.DomainBias;
			Mean = SampleLen * 0.5f;

			UsePreCalc = true;
			// A grid larger than 16 by 16 would overrun the arrays, so precalculation is switched
			// off instead.
			if (BlurSize * BlurSize > 256)
			{
				UsePreCalc = false;
				return;
			}

			var vec = new Vector2();
			var vdelta = new Vector2(Mean, Mean);
			for(var i=0; i < BlurSize; i++)
			{
				for(var j=0; j < BlurSize; j++)
				{
					var offi = i * BlurSize + j;
					vec.Set(j, i);
					// With LOD 2 and SampleLen 20, tap (0,0) sits at (-10,-10) and tap (4,4) at
					// (6,6).
					vec = vec * TileSize - vdelta;

					OffsetX[offi] = vec.x;
					OffsetY[offi] = vec.y;

					vec *= InvDomainSigma * DomainBias;
					var wl = vec.x * vec.x + vec.y * vec.y;
					var v = Mathf.Exp(-0.5f * wl) * DomainVariance;
					DomainWeight[offi] = v;
				}
			}
		}

		public bool UsePreCalc = true;
		public float[] OffsetX = new float[16*16];
		public float[] OffsetY = new float[16*16];
		public float[] DomainWeight = new float[16*16];
	}
}
