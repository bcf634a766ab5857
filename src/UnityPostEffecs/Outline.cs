/*
 * Copies outline size, opacity and detail from the options and stores 1/Size, while Reverse and
 * Density keep their initial values.
 */
using UnityEngine;

namespace UnityPostEffecs
{
	public class Outline
	{
		public float Reverse = 1f;
		public float Size;
		public float InvSize;
		public float Opacity;
		public readonly float Density = 5f;
		public float Detail;

		public void Set(InsOutline ol)
		{
			Size = ol.Size;
			InvSize = 1f / ol.Size;
			Opacity = ol.Opacity;
			Detail = ol.Detail;
		}
	}
}
