// Stand-in for NGUI (outside UI library, not rebuilt): UIScrollView (referenced as a type only).
using UnityEngine;

public class UIScrollView : MonoBehaviour
{
}
