/*
 * Nine effectors: Body at 0, then left-right pairs for shoulders, thighs, hands and feet.
 */
using UnityEngine;

namespace RootMotion.FinalIK {
	[System.Serializable]
	public enum FullBodyBipedEffector {
		Body,
		LeftShoulder,
		RightShoulder,
		LeftThigh,
		RightThigh,
		LeftHand,
		RightHand,
		LeftFoot,
		RightFoot
	}
}
