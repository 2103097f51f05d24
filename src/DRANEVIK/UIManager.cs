using System.Collections.Generic;
using UnityEngine;

namespace DRANEVIK
{
	/// <summary>
	/// Owner of the UI root and panel. It runs the loading doors, the busy state, the pop-ups,
	/// the side menus and the UI state that the tutorial checks.
	/// </summary>
	public class UIManager : SingletonComponent<UIManager>
	{
		public enum eState
		{
			eNone,
			Home_NoMenus,
			Home_Go,
			Customise_Customising,
			Customise_Wardrobe,
			Customise_Wardrobe_Shop,
			Customise_Wardrobe_Shop_Info,
			WallpaperExport
		}

		public enum DoorState
		{
			Open,
			Closing,
			Closed,
			Opening
		}

		// Seconds the doors take to close or open.
		private const float DOOR_TIME = 0.5f;

		// The button being held; only one button can be held at a time.
		public static GameObject currentlyPressedButton = null;

		public eState mUIState = eState.eNone;

		private DoorState mDoors = DoorState.Open;
		private float mDoorTimer;

		private UIPanel mPanel;
		private UILabel mEnvLabel;
		private List<PopUp> mPopUps = new List<PopUp>();

		public UIMenu CustomMenu1;
		public UIMenu CustomMenu2;
		public UIMenu CustomMenu3;
		public UIMenu LeftMenu;
		public UIMenu RightMenu;

		public DoorState mDoorState
		{
			get { return mDoors; }
		}

		public bool Busy { get; set; }

		public bool PopUpActive { get; set; }

		public UIPanel Panel
		{
			get { return mPanel; }
		}

		public GameObject Root
		{
			get { return gameObject; }
		}

		public float panelWidth
		{
			get { return Screen.width; }
		}

		public float panelHeight
		{
			get { return Screen.height; }
		}

		protected override void Awake()
		{
			base.Awake();

			mPanel = gameObject.AddMissingComponent<UIPanel>();

			CustomMenu1 = CreateMenu("CustomMenu1");
			CustomMenu2 = CreateMenu("CustomMenu2");
			CustomMenu3 = CreateMenu("CustomMenu3");
			LeftMenu = CreateMenu("LeftMenu");
			// The profile screen: the level display wakes now (and hides itself), so it hears the
			// profile load; the gift's layout is inactive until the menu opens.
			RightMenu = CreateMenu("RightMenu", "ProfileLevel", "GemGift");

			GameObject env = new GameObject("EnvName");
			env.transform.parent = transform;
			mEnvLabel = env.AddComponent<UILabel>();
			env.SetActive(false);
		}

		/// <summary>
		/// A menu with its title, its close button and its items (layouts in Resources).
		/// </summary>
		private UIMenu CreateMenu(string menuName, params string[] items)
		{
			GameObject go = new GameObject(menuName);
			go.transform.parent = transform;
			UIMenu menu = go.AddComponent<UIMenu>();

			GameObject title = new GameObject("Title");
			title.transform.parent = go.transform;
			menu.title = title.AddComponent<UILabel>();

			GameObject close = new GameObject("CloseButton");
			close.transform.parent = go.transform;
			close.AddComponent<UISprite>().spriteName = "CloseButton";
			close.AddComponent<CustomButton>().PressReleasedCallBack = (obj, data) => menu.Close();

			foreach (string item in items)
			{
				GameObject itemObj = Instantiate(Resources.Load(item)) as GameObject;
				itemObj.name = item;
				itemObj.transform.parent = go.transform;
			}

			go.SetActive(false);
			return menu;
		}

		private void Update()
		{
			// The doors move for DOOR_TIME seconds, then rest closed or open.
			if (mDoors == DoorState.Closing || mDoors == DoorState.Opening)
			{
				mDoorTimer -= Time.deltaTime;
				if (mDoorTimer <= 0.0f)
				{
					mDoors = (mDoors == DoorState.Closing) ? DoorState.Closed : DoorState.Open;
				}
			}
		}

		// ------------------------------------------------------------------ Busy

		/// <summary>
		/// Busy, or a pop-up is up, or the doors are not open.
		/// </summary>
		public bool IsBusy()
		{
			return Busy || PopUpActive || mDoors != DoorState.Open;
		}

		public void SetUnbusy()
		{
			Busy = false;
		}

		// ------------------------------------------------------------------ Doors

		public void CloseDranevikDoors(bool instant = false)
		{
			mDoors = instant ? DoorState.Closed : DoorState.Closing;
			mDoorTimer = DOOR_TIME;
		}

		public void OpenDoors(bool instant = false)
		{
			if (mDoors == DoorState.Open)
			{
				return;
			}
			mDoors = instant ? DoorState.Open : DoorState.Opening;
			mDoorTimer = DOOR_TIME;
		}

		// ------------------------------------------------------------------ Labels

		/// <summary>
		/// Shows the server environment name; an empty name (LIVE) hides the label.
		/// </summary>
		public void SetEnvName(string envName)
		{
			mEnvLabel.text = envName;
			mEnvLabel.gameObject.SetActive(!string.IsNullOrEmpty(envName));
		}

		/// <summary>
		/// The "press back again to exit" state: no back press here reads it.
		/// </summary>
		public void ResetBackExit(bool backExit)
		{
		}

		public void ResetBackExitDelayed(float seconds)
		{
		}

		/// <summary>
		/// Handler of the tutorial's grey overlay: it only takes the presses meant for what lies
		/// under it.
		/// </summary>
		public void GreyButtonCB(GameObject obj, string data)
		{
		}

		// ------------------------------------------------------------------ Pop-ups

		public PopUp CreateNoButtonPopUp(string title, string msg, string iconName)
		{
			return CreatePopUp(PopUpStyle.NoButtons, title, msg, null, null, null, iconName, null);
		}

		public PopUp CreateOneButtonPopUp(string title, string msg, string btn, CustomButtonCB onButton, string iconName, CustomButtonCB onClose)
		{
			return CreatePopUp(PopUpStyle.OneButton, title, msg, btn, null, onButton, iconName, onClose);
		}

		/// <summary>
		/// The handler tells the buttons apart by name ("Button1", "Button2"). The last argument
		/// is false at every call and changes nothing.
		/// </summary>
		public PopUp CreateTwoButtonPopUp(string title, string msg, string btn1, string btn2, CustomButtonCB onButton, string iconName, CustomButtonCB onClose, bool flag)
		{
			return CreatePopUp(PopUpStyle.TwoButtons, title, msg, btn1, btn2, onButton, iconName, onClose);
		}

		/// <summary>
		/// Builds the PopUp layout under the root. A button without a handler closes the pop-up;
		/// the close handler answers a tap on the grey backdrop.
		/// </summary>
		private PopUp CreatePopUp(PopUpStyle style, string title, string msg, string btn1, string btn2, CustomButtonCB onButton, string iconName, CustomButtonCB onClose)
		{
			GameObject go = Instantiate(Resources.Load("PopUp", typeof(GameObject))) as GameObject;
			go.transform.parent = transform;

			Transform box = go.transform.Find("Box");
			PopUp popUp = box.GetComponent<PopUp>();
			popUp.Style = style;

			box.Find("Title").GetComponent<UILabel>().text = title;
			box.Find("Message").GetComponent<UILabel>().text = msg;
			if (iconName != null)
			{
				popUp.SetIcon(iconName);
			}

			CustomButtonCB buttonCB = onButton ?? new CustomButtonCB(PopOffCB);
			box.Find("OneButton").gameObject.SetActive(style == PopUpStyle.OneButton);
			box.Find("TwoButtons").gameObject.SetActive(style == PopUpStyle.TwoButtons);
			if (style == PopUpStyle.OneButton)
			{
				SetUpButton(box.Find("OneButton/Button1"), btn1, buttonCB);
			}
			else if (style == PopUpStyle.TwoButtons)
			{
				SetUpButton(box.Find("TwoButtons/Button1"), btn1, buttonCB);
				SetUpButton(box.Find("TwoButtons/Button2"), btn2, buttonCB);
			}

			go.transform.Find("GreyBox").GetComponent<CustomButton>().PressReleasedCallBack = onClose;

			mPopUps.Add(popUp);
			return popUp;
		}

		private void SetUpButton(Transform button, string text, CustomButtonCB cb)
		{
			button.Find("Text").GetComponent<UILabel>().text = text;
			button.GetComponent<CustomButton>().PressReleasedCallBack = cb;
		}

		private void PopOffCB(GameObject obj, string data)
		{
			PopOff();
		}

		/// <summary>
		/// Closes the newest open pop-up; it slides or fades out and destroys itself.
		/// </summary>
		public void PopOff()
		{
			for (int i = mPopUps.Count - 1; i >= 0; i--)
			{
				PopUp popUp = mPopUps[i];
				mPopUps.RemoveAt(i);
				if (popUp != null && popUp.Active)
				{
					popUp.Active = false;
					return;
				}
			}
		}
	}
}
