/*
 * Shows a message or yes/no pop up, slides or fades it in, and destroys it once it is dismissed.
 * Awake parks the pop up off screen at x = -1200, finds the "GreyBox" sprite beside it under the
 * same parent and raises the UI manager's PopUpActive flag. Each Update then drives position and
 * grey-box alpha towards the active or inactive target, depending on the Active flag. Setting
 * Active to false, or letting a timeout from AddTimeOut expire, starts the exit, which ends by
 * destroying the parent object. The helper methods add content under the pop up and set the text,
 * icon and enabled state of its buttons.
 */
using UnityEngine;

namespace DRANEVIK {
    #region class definition
    /// <summary>
    /// Class Description:
    /// 	PopUp instances are the visual object representation of created pop ups in the game.
    /// 	Pop ups are used for messages to the player and affirmation asking (yes/no).
    /// 	The class also contains logic for fade/side sliding in and out, accordingly to the Animate variable.
    /// </summary>
    public class PopUp : MonoBehaviour
    {

        #region variables definitions
        /// <summary>
        /// Passed to vmUtils.TendToValue for both the slide in and the slide out.
        /// </summary>
        private const float RESPONSE = 8.0f;

        /// <summary>
        /// These two flags are static, so they apply to every pop up at once; with position
        /// animation off, the pop up jumps straight between the two stored positions.
        /// </summary>
        private static bool AnimatePosition = false;
        private static bool AnimateAlpha = true;

        private bool mActive;

        private Vector3 mActivePos = new Vector3();
        private Vector3 mInActivePos = new Vector3();
        private Vector3 mCachedPos;
        private float mX;

        private UISprite mGreySpr;

        private float mTimeOut;
        private PopUpStyle mStyle;
        #endregion

        #region accessors
        public bool Active
        {
            get { return mActive; }
            set { mActive = value; }
        }

        public PopUpStyle Style
        {
            get { return mStyle; }
            set { mStyle = value; }
        }
        #endregion

        #region Monobehaviour methods

        private void Awake()
        {
            mActive = true;

            mCachedPos = transform.localPosition;
            // mX tracks the horizontal slide: -1200 is off screen to the left, 0 is centred and
            // 1200 is off screen to the right.
            mX = -1200.0f;
            mCachedPos.x = mX;
            transform.localPosition = mCachedPos;
            mGreySpr = transform.parent.Find("GreyBox").GetComponent<UISprite>();

            mTimeOut = 0.0f;

            Manager.Instance.uiMan.PopUpActive = true;

            mActivePos = transform.localPosition;
            mActivePos.x = 0.0f;

            mInActivePos = transform.localPosition;
            mInActivePos.x = 1200.0f;
        }


        private void Update()
        {
            if (mActive)
            {
                if (AnimatePosition)
                {
                    vmUtils.TendToValue(ref mX, 0.0f, RESPONSE);
                    mCachedPos.x = mX;
                    transform.localPosition = mCachedPos;
                }
                else
                {
                    transform.localPosition = mActivePos;
                }

                if (AnimateAlpha)
                {
                    // Maps mX from -1200..0 onto an alpha of 0..0.45; for example mX = -600 gives
                    // (600 / 1200) * 0.45 = 0.225.
                    mGreySpr.alpha = ((mX + 1200.0f) / 1200.0f) * 0.45f;
                }
                else
                {
                    mGreySpr.alpha = 0.45f;
                }

                // A timeout of zero or less never counts down, so a pop up with no timeout stays
                // up until Active is set to false.
                if (mTimeOut > 0.0f)
                {
                    mTimeOut -= Time.deltaTime;
                    if (mTimeOut <= 0.0f)
                    {
                        mActive = false;
                    }
                }
            }
            else
            {
                //destroy when off screen

                if (AnimatePosition)
                {
                    vmUtils.TendToValue(ref mX, 1200.0f, RESPONSE);
                    mCachedPos.x = mX;
                    transform.localPosition = mCachedPos;
                }
                else
                {
                    transform.localPosition = mInActivePos;
                }

                if (AnimateAlpha)
                {
                    // The mirror of the entry fade: mX = 0 gives 0.45 and mX = 1200 gives 0.
                    mGreySpr.alpha = ((1200.0f - mX) / 1200.0f) * 0.45f;
                }
                else
                {
                    mGreySpr.alpha = 0f;
                }

                // Without position animation the parent is destroyed on the first inactive frame;
                // otherwise it waits until the slide passes x = 1190.
                if (AnimatePosition == false || mX > 1190.0f)
                {
                    Destroy(transform.parent.gameObject);
                }

                // This runs on every inactive frame until the object is destroyed, so the UI
                // manager's flag stays lowered for the whole exit.
                Manager.Instance.uiMan.PopUpActive = false;
            }
        }
        #endregion

        #region helper methods
        /// <summary>
        /// Spacing pushes the Message label's text down by appending that many newlines, which
        /// leaves room for the sprite; for example, spacing 2 appends "\n\n".
        /// </summary>
        public UISprite AddSprite(string spriteName, int spacing, Vector3 offset)
        {
            GameObject go = Instantiate((Resources.Load("PopUpSprite", typeof(GameObject)))) as GameObject;
            go.transform.parent = transform;
            go.transform.localPosition = offset;
            go.transform.localScale = Vector3.one;

            UISprite spr = go.GetComponent<UISprite>();
            spr.spriteName = spriteName;
            spr.MakePixelPerfect();

            if (spacing > 0)
            {
                string newLines = string.Empty;
                for (int i = 0; i < spacing; i++)
                {
                    newLines += "\n";
                }
                transform.Find("Message").GetComponent<UILabel>().text += newLines;
            }

            return spr;
        }

        /// <summary>
        /// Works like AddSprite, but loads any named prefab from Resources and returns its
        /// GameObject instead of a sprite.
        /// </summary>
        public GameObject AddPrefab(string prefabName, int spacing, Vector3 offset)
        {
            GameObject go = Instantiate((Resources.Load(prefabName, typeof(GameObject)))) as GameObject;
            go.transform.parent = transform;
            go.transform.localPosition = offset;
            go.transform.localScale = Vector3.one;

            if (spacing > 0)
            {
                string newLines = string.Empty;
                for (int i = 0; i < spacing; i++)
                {
                    newLines += "\n";
                }
                transform.Find("Message").GetComponent<UILabel>().text += newLines;
            }

            return go;
        }

        /// <summary>
        /// Turns the sprite by 256 degrees per second of frame time, so it has to be called once
        /// per frame to keep spinning.
        /// </summary>
        public static void RotateSprite(UISprite spr)
        {
            Vector3 eAngles = spr.transform.localEulerAngles;
            eAngles.z -= 256.0f * Time.deltaTime;
            spr.transform.localEulerAngles = eAngles;
        }

        /// <summary>
        /// set the buttons state
        /// </summary>
        public void SetButtonsState(bool enabled)
        {
            // Both button layouts are tried; SetButtonState skips any path that does not exist
            // under this pop up.
            SetButtonState("OneButton/Button1", enabled);
            SetButtonState("TwoButtons/Button1", enabled);
            SetButtonState("TwoButtons/Button2", enabled);
        }

        public void SetButtonState(string objName, bool enabled)
        {
            // A disabled button also dims its Text widget to an alpha of 0.15.
            var alpha = enabled ? 1f : 0.15f;
            var go = transform.Find(objName);

            if (go != null) {
                go.GetComponent<CustomButton>().IsEnabled = enabled;
                go.Find("Text").GetComponent<UIWidget>().alpha = alpha;
            }
        }

        public void AddTimeOut(float duration)
        {
            mTimeOut = duration;
        }

        public void SetButtonText(int buttonNo, string text)
        {
            // With one button, buttonNo is ignored; with two buttons, any value other than 1
            // targets the second button; other styles change nothing.
            if (mStyle == PopUpStyle.OneButton)
            {
                transform.Find("OneButton/Button1/Text").GetComponent<UILabel>().text = text;
            }
            else if (mStyle == PopUpStyle.TwoButtons)
            {
                if (buttonNo == 1)
                {
                    transform.Find("TwoButtons/Button1/Text").GetComponent<UILabel>().text = text;
                }
                else
                {
                    transform.Find("TwoButtons/Button2/Text").GetComponent<UILabel>().text = text;
                }
            }
        }

        public void SetIcon(string iconName)
        {
            transform.Find("InfoIcon").GetComponent<UISprite>().spriteName = iconName;
        }

        #endregion
    }
    #endregion
}
