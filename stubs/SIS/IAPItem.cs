// Stand-in for SIS (Simple IAP System, billing plug-in, not rebuilt): one shop item.
using UnityEngine;

namespace SIS
{
	public class IAPItem : MonoBehaviour
	{
		public IAPType type;
		public UILabel title;

		// Set by Purchased: the item is owned.
		public bool owned;

		public void Purchased(bool state)
		{
			owned = state;
		}
	}
}
