/*
 * A plain holder for a menu entry's filter state: a serialized filter string, a Filtered flag that
 * starts true and an Ignore flag that starts false.
 */
using UnityEngine;

namespace DRANEVIK
{
    public class MenuFilter : MonoBehaviour 
    {
        /// <summary>
        /// Starts empty; the Filter setter writes straight into this serialized field.
        /// </summary>
        [SerializeField]
        private string FilterString = string.Empty;

        private bool mFiltered = true;

        private bool mIgnore = false;

        public string Filter
        {
            get 
            {
                return FilterString;
            }
            set
            {
                FilterString = value;
            }
        }

        public bool Filtered
        {
            get
            {
                return mFiltered;
            }
            set
            {
                mFiltered = value;
            }
        }

        public bool Ignore
        {
            get
            {
                return mIgnore;
            }
            set
            {
                mIgnore = value;
            }
        }
    }
}
