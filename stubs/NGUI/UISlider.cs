// Stand-in for NGUI (outside UI library, not rebuilt): UISlider, a 0..1 value the user can drag.
using UnityEngine;

public class UISlider : MonoBehaviour
{
	public float value = 1f;
}
