using UnityEngine;

namespace DRANEVIK
{
	public static class vmUtils
	{
		/// <summary>
		/// Eases value toward target each frame: the gap shrinks by rate * deltaTime of itself.
		/// </summary>
		public static void TendToValue(ref float value, float target, float rate)
		{
			value += (target - value) * Mathf.Min(1.0f, rate * Time.deltaTime);
		}
	}
}
