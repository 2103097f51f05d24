// Stand-in for NGUI (outside UI library, not rebuilt): UIRect, the anchored base of widgets and panels.
using UnityEngine;

public abstract class UIRect : MonoBehaviour
{
	// One side's anchor: the target transform, its relative point (0..1) and a pixel offset.
	public class AnchorPoint
	{
		public Transform target;
		public float relative;
		public int absolute;
	}

	public AnchorPoint leftAnchor = new AnchorPoint();
	public AnchorPoint rightAnchor = new AnchorPoint();
	public AnchorPoint bottomAnchor = new AnchorPoint();
	public AnchorPoint topAnchor = new AnchorPoint();

	// The stand-in keeps no layout, so there are no anchors to resolve again.
	public void ResetAnchors()
	{
	}
}
