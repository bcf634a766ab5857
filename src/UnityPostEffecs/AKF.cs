using UnityEngine;

namespace UnityPostEffecs
{
	public class AKF
	{
		public float Radius;
		public float MaskRadius;
		public float Sharpness;
		public float OverlapX;
		public float OverlapY;
		public readonly int SampleStep = 2;
		
		public void Set(InsAKF akf)
		{
			Radius = akf.Radius;
			// Mask radius never drops below 4, whatever the radius and ratio.
			MaskRadius = Mathf.Max(4, akf.Radius * akf.MaskRadiusRatio);
			Sharpness = akf.Sharpness;
			const float sectorCount = 8f;
			// Side overlap is scaled in steps of pi/8, so a value of 1 gives 22.5 degrees.
			var fangle = akf.SideOverlap * (Mathf.PI * (1f / sectorCount));

			var cos_a = Mathf.Cos(fangle);
			var sin_a = Mathf.Sin(fangle);
			// OverlapY makes each sector's weight fall to 0 on its edge: (CenterOverlap + cos a) / sin² a.
			var invSinSq_a = (1f/sin_a) * (1f/sin_a);

			OverlapY = (akf.CenterOverlap + cos_a) * invSinSq_a;
			OverlapX = akf.CenterOverlap;
		}
	}
}
