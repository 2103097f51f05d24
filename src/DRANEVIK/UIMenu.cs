using UnityEngine;

namespace DRANEVIK
{
	/// <summary>
	/// A side menu under the UI root (CustomMenu1-3, LeftMenu, RightMenu): shown while open,
	/// with a localized title, its items and a close button; the back key closes it too.
	/// </summary>
	public class UIMenu : MonoBehaviour
	{
		public UILabel title;

		/// <summary>
		/// The menus open at once; the flag (false at every call) changes nothing. The items
		/// show with the menu, and a daily gift item is initialised.
		/// </summary>
		public void Open(bool instant)
		{
			gameObject.SetActive(true);
			for (int i = 0; i < transform.childCount; i++)
			{
				transform.GetChild(i).gameObject.SetActive(true);
			}
			GemGift gift = GetComponentInChildren<GemGift>();
			if (gift != null)
			{
				gift.Init();
			}
			SingletonComponent<BackButtonManager>.Instance.CustomFunction(Close);
		}

		/// <summary>
		/// Back to the home screen with no menu open.
		/// </summary>
		public void Close()
		{
			gameObject.SetActive(false);
			SingletonComponent<BackButtonManager>.Instance.CustomFunction(null);
			UIManager.Instance.mUIState = UIManager.eState.Home_NoMenus;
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
