using UnityEngine;

namespace DRANEVIK {
    /// <summary>
    /// Very simple class to control a toggle light
    /// and store its state
    /// </summary>
    public class OptionToggle : MonoBehaviour
    {
        
        private bool mOn;
        
        private Transform mToggleFront;

        public OptionToggleCB mToggleCB;
        
        #region accessors
        public bool On
        {
            get { return mOn; }
            // Setting On stores the value only and does not move the toggle front; use SetState to
            // update the visuals as well.
            set { mOn = value; }
        }
        #endregion
        
        /// <summary>
        /// Init
        /// </summary>
        private void Awake()
        {
            mToggleFront = transform.Find("ToggleFront");
        }
        
        /// <summary>
        /// Callback executed when the toggle is pressed
        /// </summary>
        private void OnPress( bool isPressed )
        {
            if( isPressed )
            {
                // Only the press-down edge toggles; the release call does nothing, so one tap
                // flips the state once.
                SetState( !mOn );
                // The callback runs after SetState, so it sees the new value through On.
                if( mToggleCB != null )
                    mToggleCB( gameObject, On );
                
                SingletonComponent<Manager>.Instance.audioMan.PlaySound( ClipType.ButtonSelectItem );
            }
        }
        
        /// <summary>
        /// Allows to set the state of the toggle programmatically
        /// </summary>
        public void SetState( bool on )
        {            
            mOn = on;
            
            Vector3 pos = mToggleFront.localPosition;
            // The front piece sits at x = 30 when on and x = -30 when off.
            pos.x = (mOn)? 30.0f:
                          -30.0f;
            mToggleFront.localPosition = pos;
        }
    }
}
