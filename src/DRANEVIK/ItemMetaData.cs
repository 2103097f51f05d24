/*
 * A per-item component that holds an item's ID, name, description, ownership, availability and
 * icon flag, plus a set of string tags. Static tables give the tag tokens, the filter headings,
 * their localization keys and their colours. The tag dictionary is only created in Awake, so
 * Clear, HasTag and AddTag need Awake to have run first.
 */
using System.Collections.Generic;
using UnityEngine;

using KiiCorp.Cloud.Storage;

namespace DRANEVIK
{
    public class ItemMetaData : MonoBehaviour
    {
        private string mID;

        private string mName;

        private string mDesc;

        private bool mOwned;

        private bool mAvailable;

        /// <summary>
        /// Only stored and returned here.
        /// </summary>
        private bool mIconSet;

        /// <summary>
        /// Used as a set: every value is true and only the keys count.
        /// </summary>
        private Dictionary<string, bool> mTags;

        /// <summary>
        /// Each token begins with one of the headings below followed by an underscore, e.g.
        /// "Colour_Red" sits under "Colour". No token begins with "Brand".
        /// </summary>
        public static string[] MetaDataTokens =
        { 
		    "Clothing_Feet_Boots",
		    "Clothing_Feet_DressShoes",
		    "Clothing_Feet_Flats",
		    "Clothing_Feet_Heels",
		    "Clothing_Feet_Sandles",
		    "Clothing_Feet_Trainers",
		    "Clothing_Hands_Gloves",
		    "Clothing_Hands_Jewellery",
		    "Clothing_Head_Ears",
		    "Clothing_Head_Face",
		    "Clothing_Head_Hat",
		    "Clothing_Legs_Shorts",
		    "Clothing_Legs_Skirt",
		    "Clothing_Legs_Swimwear",
		    "Clothing_Legs_Trousers",
		    "Clothing_Legs_Underwear",
		    "Clothing_Outfit_Dress",
		    "Clothing_Outfit_Jumpsuit",
		    "Clothing_Outfit_Onsie",
		    "Clothing_Outfit_Swimwear",
		    "Clothing_Torso_Jacket",
		    "Clothing_Torso_Sweater",
		    "Clothing_Torso_Swimwear",
		    "Clothing_Torso_Tank",
		    "Clothing_Torso_Top",
		    "Clothing_Torso_Underwear",
		    "Colour_Black",
		    "Colour_Blue",
		    "Colour_Brown",
		    "Colour_Copper",
		    "Colour_Cream",
		    "Colour_Gold",
		    "Colour_Green",
		    "Colour_Grey",
		    "Colour_Indigo",
		    "Colour_Multi",
		    "Colour_Orange",
		    "Colour_Pink",
		    "Colour_Purple",
		    "Colour_Red",
		    "Colour_Silver",
		    "Colour_Turquoise",
		    "Colour_White",
		    "Colour_Yellow",
		    "Season_Autumn", 
		    "Season_Spring",
		    "Season_Summer",
		    "Season_Winter"
	    };

        /// <summary>
        /// Index-aligned with MetaDataSubHeadingTokens, so index 2, "Season", pairs with
        /// "kSubHeadingMetaFilterSeason".
        /// </summary>
        public static string[] MedaDataHeadingTokens =
        {
		    "Clothing",
		    "Colour",
		    "Season",
		    "Brand"
	    };

        public static string[] MetaDataSubHeadingTokens =
        {
		    "kSubHeadingMetaFilterClothing",
		    "kSubHeadingMetaFilterColour",
		    "kSubHeadingMetaFilterSeason",
		    "kSubHeadingMetaFilterBrand"
	    };

        /// <summary>
        /// Read by index against the headings: Clothing red, Colour yellow, Season green, Brand
        /// cyan; index 4 has no heading.
        /// </summary>
        public static Color[] MetaDataHeadingColors =
        { 
		    Color.red,
		    Color.yellow,
		    Color.green,
		    Color.cyan,
		    Color.magenta
	    };

        public string ID
        {
            get
            {
                return mID;
            }
            set
            {
                mID = value;
            }
        }

        public string Name
        {
            get
            {
                return mName;
            }
            set
            {
                mName = value;
            }
        }

        public string Description
        {
            get
            {
                return mDesc;
            }
            set
            {
                mDesc = value;
            }
        }

        public bool Owned
        {
            get
            {
                return mOwned;
            }
            set
            {
                mOwned = value;
            }
        }

        public bool Available
        {
            get
            {
                return mAvailable;
            }
            set
            {
                mAvailable = value;
            }
        }

        public bool IconSet
        {
            get
            {
                return mIconSet;
            }
            set
            {
                mIconSet = value;
            }
        }

        /// <summary>
        /// Until this runs, mTags is null and all three tag methods throw.
        /// </summary>
        void Awake()
        {
            mTags = new Dictionary<string, bool>();
        }

        /// <summary>
        /// Removes only the tags; the other properties keep their values.
        /// </summary>
        public void Clear()
        {
            mTags.Clear();
        }

        public bool HasTag( string tagName )
        {
            return mTags.ContainsKey( tagName );
        }

        /// <summary>
        /// Dictionary.Add throws ArgumentException for a tag that is already present and
        /// ArgumentNullException for null, so add each tag once.
        /// </summary>
        public void AddTag( string tagName )
        {
            mTags.Add( tagName, true );
        }
    }
}
