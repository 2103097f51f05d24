// Stand-in for NGUI (outside UI library, not rebuilt): UIProgressBar, a 0..1 value.
using UnityEngine;

public class UIProgressBar : MonoBehaviour
{
	[SerializeField] float mValue = 1f;

	public float value
	{
		get { return mValue; }
		set { mValue = Mathf.Clamp01(value); }
	}
}
