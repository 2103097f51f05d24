/*
 * A help button that, when pressed and released, shows help either as in-scene overlay objects or
 * as a one-button popup, and HelpCB closes it again. CheckEnable shows help once on its own for
 * four topics and marks each one in the shared settings. The overlay path calls
 * BackButtonManager.HelpDialogue with true, and HelpCB calls it with false. The static
 * UIManager.currentlyPressedButton lets only one button run a press at a time.
 */
using UnityEngine;
using System;

namespace DRANEVIK
{
    public class Help : MonoBehaviour
    {
        /// <summary>
        /// A localization key, read only on the popup path of ShowHelp; Message works the same way.
        /// </summary>
        [SerializeField]
        private string Title;

        [SerializeField]
        private string Message;

        [SerializeField]
        private HelpTopics Topic;

        /// <summary>
        /// Selects the overlay path in ShowHelp and HelpCB only when OverlayObj is also set;
        /// otherwise both use the popup.
        /// </summary>
        [SerializeField]
        private bool bUseOverlay;

        [SerializeField]
        private GameObject OverlayObj;

        [SerializeField]
        private GameObject ShowObj;

        [SerializeField]
        private UISprite helpSprite;

        /// <summary>
        /// Shown in place of OverlayObj while the settings lack the ShownInitial key. Every Help
        /// shares that key, so the page appears once across all of them. It must carry its own Help
        /// component, which HelpCB closes.
        /// </summary>
        [SerializeField]
        private GameObject InitialObj;

        /// <summary>
        /// Read only by HelpCB when Topic is ShownInitial.
        /// </summary>
        [SerializeField]
        private GameObject NextOverlayObj;

        [SerializeField]
        private GameObject[] HideObjs;

        [SerializeField]
        private bool bEnabled = true;

        /// <summary>
        /// Swapped with the sprite colour on every PressedAnimation call, so a second call restores
        /// the original.
        /// </summary>
        public Color onHoldColour = Color.cyan;
        public UISprite sprite;

        private static bool bDebug = false;

        public bool IsEnabled
        {
            get
            {
                return bEnabled;
            }
            set
            {
                bEnabled = value;
            }
        }

        public bool IsUsingOverlay
        {
            get
            {
                return bUseOverlay;
            }
            set
            {
                bUseOverlay = value;
            }
        }

        void Start()
        {
            // A tap on the overlay page (its CustomButton) closes this help.
            CustomButton close = OverlayObj != null ? OverlayObj.GetComponent<CustomButton>() : null;
            if (close != null)
            {
                close.PressReleasedCallBack = HelpCB;
            }
        }

        public void CheckEnable()
        {
            if (bDebug)
            {
                VLog.log("Help - Check Enable - Topic: {0}", Topic.ToString());
            }
            // Any other Topic makes CheckEnable do nothing. The key's presence, not its value,
            // marks the topic as seen, so the help appears once per topic.
            if (Topic == HelpTopics.ShownWardrobe || Topic == HelpTopics.ShownInteraction || Topic == HelpTopics.ShownMessaging || Topic == HelpTopics.ShownChin)
            {
                DranevikSettings settings = Dranevik.Instance.GetSettings();
                if (!settings.Has(Topic.ToString()))
                {
                    if (bDebug)
                    {
                        VLog.log("Help - Check Enable - Settings Has No Topic: {0}, Showing Help and Saving Settings ...", Topic.ToString());
                    }
                    ShowHelp();
                    settings.Set(Topic.ToString(), true);
                    settings.Save();
                }
            }
        }

        public void ShowHelp()
        {
			if (bUseOverlay && OverlayObj != null)
			{
                DranevikSettings settings = Dranevik.Instance.GetSettings();
                // The ShownInitial key is only Set here; the Save in CheckEnable writes it when
                // ShowHelp was called from there.
                bool hasShownStart = settings.Has(HelpTopics.ShownInitial.ToString());

                if (bDebug)
                {
                    VLog.log("Help - ShowHelp - Has Initial: {0}", hasShownStart);
                }

                if (InitialObj != null && !hasShownStart)
                {
                    if (bDebug)
                    {
                        VLog.log("Help - ShowHelp - Showing Initial");
                    }
                    InitialObj.SetActive(true);
                    settings.Set(HelpTopics.ShownInitial.ToString(), true);
                }
                else
                {
				    OverlayObj.SetActive(true);
				}

				if (ShowObj != null)
				{
					ShowObj.SetActive(true);
				}

                // Hidden while the overlay is up; HelpCB re-enables it when the overlay closes.
                if (helpSprite != null)
                {
                    helpSprite.enabled = false;
                }

                HideObjects();
			} 
			else 
			{
				// HelpCB is passed as two of the popup callbacks and ends in PopOff. With no
				// uiMan, nothing is shown.
				UIManager uiMan = SingletonComponent<Manager>.Instance.uiMan;
				
				if (uiMan)
				{
                    uiMan.CreateOneButtonPopUp(Localization.Get(Title), Localization.Get(this.Message), Localization.Get("kOK"), HelpCB, null, HelpCB);
				}
			}
        }

        void HideObjects()
        {
            // This runs even when HideObjs is empty. For ShownMessaging, HideObjs are hidden if
            // any of the three custom menus is active and shown otherwise.
            SingletonComponent<BackButtonManager>.Instance.HelpDialogue(this, true);

            if (HideObjs.Length > 0)
            {
                if (bDebug)
                {
                    VLog.log("Help - HideObjects - Num: {0}, Topic: {1}", HideObjs.Length, Topic.ToString());
                }
                if (Topic == HelpTopics.ShownMessaging)
                {
                    if (SingletonComponent<Manager>.Instance.uiMan.CustomMenu1.IsActive() || SingletonComponent<Manager>.Instance.uiMan.CustomMenu2.IsActive() || SingletonComponent<Manager>.Instance.uiMan.CustomMenu3.IsActive())
                    {
                        if (bDebug)
                        {
                            VLog.log("Help - HideObjects - Hiding Objects ...");
                        }
                        foreach (GameObject go in HideObjs)
                        {
                            if (bDebug)
                            {
                                VLog.log("Help - HideObjects - Hiding Object: {0}", go.name);
                            }
                            go.SetActive(false);
                        }
                    }
                    else
                    {
                        if (bDebug)
                        {
                            VLog.log("Help - HideObjects - Showing Objects ...");
                        }
                        foreach (GameObject go in HideObjs)
                        {
                            if (bDebug)
                            {
                                VLog.log("Help - HideObjects - Showing Object: {0}", go.name);
                            }
                            go.SetActive(true);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// A press is ignored while another object holds the static claim, and a release acts only
        /// if this object still holds it. The colour swaps on press and release cancel out.
        /// bEnabled is checked at both ends, so disabling mid-press leaves the claim held until
        /// OnDragOut.
        /// </summary>
        void OnPress(bool isPressed)
        {
            if (isPressed && bEnabled && UIManager.currentlyPressedButton == null)
            {
				PressedAnimation();
                UIManager.currentlyPressedButton = gameObject;
            } 
            else if (!isPressed && bEnabled && UIManager.currentlyPressedButton == gameObject)
            {
                PressedAnimation();
                ShowHelp();
                SingletonComponent<Manager>.Instance.audioMan.PlaySound(ClipType.ButtonPress);        
                SingletonComponent<Manager>.Instance.uiMan.ResetBackExit(false);
                UIManager.currentlyPressedButton = null;
            }
        }

        /// <summary>
        /// Drops the claim and swaps the colour back, so the following release matches neither
        /// branch of OnPress.
        /// </summary>
        void OnDragOut()
        {
            if (UIManager.currentlyPressedButton == gameObject)
            {
                UIManager.currentlyPressedButton = null;
                PressedAnimation();
            }
        }

        void Update()
        {
            // Every active Help runs this, so one Escape release triggers a call from each
            // instance.
            if (Input.GetKeyUp(KeyCode.Escape))
            {
                SingletonComponent<Manager>.Instance.uiMan.ResetBackExitDelayed(0.1f);
            }
        }

        /// <summary>
        /// The arguments are unused. While the initial page is open, only that page closes.
        /// Otherwise a visible ShownInitial overlay hands over to NextOverlayObj, any other overlay
        /// hides and restores helpSprite, and the popup path pops the popup.
        /// </summary>
        public void HelpCB(GameObject obj, string data)
        {
            SingletonComponent<BackButtonManager>.Instance.HelpDialogue(this, false);

            // While the initial chain is up, closing (the back key) closes its page.
            if (InitialObj != null && InitialObj.activeSelf)
            {
                InitialObj.GetComponent<Help>().CloseHelp();
                return;
            }

            if (bUseOverlay && OverlayObj != null)
			{
				if (OverlayObj.activeInHierarchy && NextOverlayObj != null && Topic == HelpTopics.ShownInitial)
				{
					OverlayObj.SetActive(false);
					NextOverlayObj.SetActive(true);
					// The back key closes the next page too.
					SingletonComponent<BackButtonManager>.Instance.HelpDialogue(NextOverlayObj.GetComponent<Help>(), true);
				} 
				else 
				{
					OverlayObj.SetActive(false);
                    if (helpSprite != null)
                    {
                        helpSprite.enabled = true;
                    }
				}
			}
			else 
			{
				SingletonComponent<Manager>.Instance.uiMan.PopOff();
			}
        }

        /// <summary>
        /// Passes nulls because HelpCB ignores both arguments.
        /// </summary>
        public void CloseHelp()
        {
            HelpCB(null, null);
        }

        /// <summary>
        /// Fetches the UISprite on first use if none is assigned. A white sprite with cyan held
        /// turns cyan, and white is then held.
        /// </summary>
        void PressedAnimation()
		{
			if (sprite == null)
			{
				sprite = GetComponent<UISprite>();
			}

			if (sprite != null)
			{
				Color c = sprite.color;
				sprite.color = onHoldColour;
				onHoldColour = c;
			}
			else
			{
                Debug.LogError("No sprite", gameObject);
			}
		}
    }
}
