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

		public AnchorPoint()
		{
		}

		public AnchorPoint(float relative)
		{
			this.relative = relative;
		}
	}

	public AnchorPoint leftAnchor = new AnchorPoint();
	public AnchorPoint rightAnchor = new AnchorPoint(1f);
	public AnchorPoint bottomAnchor = new AnchorPoint();
	public AnchorPoint topAnchor = new AnchorPoint(1f);

	// NGUI re-resolves the anchor targets here; the stand-in keeps no layout, so nothing to do.
	public void ResetAnchors()
	{
	}
}
