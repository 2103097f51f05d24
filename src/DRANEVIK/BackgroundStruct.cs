/*
 * Serializable records pairing textures with a text label, so Unity can save them and show them in
 * the Inspector.
 */
using UnityEngine;

namespace DRANEVIK {
	[System.Serializable]
	public class BGStruct {
		public Texture texture;
		public string label;
	}

	[System.Serializable]
	public class MoodStruct {
		public Texture femaleTexture;
		public Texture maleTexture;
		public string label;
		public bool enabled;
	}
	
}
