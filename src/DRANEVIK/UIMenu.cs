using UnityEngine;

namespace DRANEVIK
{
	/// <summary>
	/// A side menu under the UI root (CustomMenu1-3, LeftMenu, RightMenu): shown while open,
	/// with a localized title.
	/// </summary>
	public class UIMenu : MonoBehaviour
	{
		public UILabel title;

		/// <summary>
		/// The menus open at once; the flag (false at every call) changes nothing.
		/// </summary>
		public void Open(bool instant)
		{
			gameObject.SetActive(true);
		}

		public void Close()
		{
			gameObject.SetActive(false);
		}

		public bool IsActive()
		{
			return gameObject.activeSelf;
		}

		public void SetTitle(string locKey)
		{
			title.text = Localization.Get(locKey);
		}
	}
}
