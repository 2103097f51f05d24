/*
 * Each frame turns the local x position of five control transforms into a horizontal texture
 * offset on the matching eye, eyebrow or mouth object: eyes and mouth get a "_FrameOffset" shader
 * vector, and eyebrows get the main texture offset.
 */
using UnityEngine;

namespace DRANEVIK
{
	public class FaceAnimCTRL : MonoBehaviour {
		public Transform LeftEye_Anim_CTRL;
		public Transform LeftEyeBrow_Anim_CTRL;
		public Transform Mouth_Anim_CTRL;
		public Transform RightEye_Anim_CTRL;
		public Transform RightEyeBrow_Anim_CTRL;
		public GameObject EyeLeft_Obj;
		public GameObject EyebrowLeft_Obj;
		public GameObject  Mouth_Obj;
		public GameObject EyeRight_Obj;
		public GameObject EyebrowRight_Obj;
		
		void Start () {
			
		}
		void  Awake(){
			// Keeps this component alive across scene loads.
			DontDestroyOnLoad( this  );
		}
		void Update () {
			// A pair is skipped when either reference is unassigned.
			if(LeftEye_Anim_CTRL != null && EyeLeft_Obj != null){
				// Scaling by -100 and truncating gives a frame index. An x of -0.025 gives 2.5, so
				// frame 2, and times 0.125 an offset of 0.25.
				int currFramelftEY_u = (int)(LeftEye_Anim_CTRL.localPosition.x  *-100  );
				EyeLeft_Obj.renderer.material.SetVector("_FrameOffset" , new Vector4( currFramelftEY_u * 0.125f , 0 , 0 , 0 ) )  ;
			}
			
			
			if(LeftEyeBrow_Anim_CTRL != null && EyebrowLeft_Obj != null){
				int currFramelftEY_B_u = (int)(LeftEyeBrow_Anim_CTRL.localPosition.x  * -100 );
				EyebrowLeft_Obj.renderer.material.mainTextureOffset = new Vector2(currFramelftEY_B_u * 0.125f, 0);
			}
			
			
			if(Mouth_Anim_CTRL != null && Mouth_Obj != null ){
				int currFramemouth_u = (int)(Mouth_Anim_CTRL.localPosition.x * -100 );
				Mouth_Obj.renderer.material.SetVector("_FrameOffset" , new Vector4( currFramemouth_u * 0.125f, 0 , 0 , 0 ) ) ;
			}
			
			
			if(RightEye_Anim_CTRL != null && EyeRight_Obj != null){
				int currFrameRitghtEY_u = (int)(RightEye_Anim_CTRL.localPosition.x  *-100  );
				EyeRight_Obj.renderer.material.SetVector("_FrameOffset" , new Vector4( currFrameRitghtEY_u * 0.125f , 0 , 0 , 0 ) );
			}
			
			// The right eyebrow uses the same mapping as the left, on its own main texture.
			if(RightEyeBrow_Anim_CTRL != null && EyebrowRight_Obj != null ){
				int currFramelRitghtEY_B_u = (int)(RightEyeBrow_Anim_CTRL.localPosition.x * -100);
				EyebrowRight_Obj.renderer.material.mainTextureOffset = new Vector2(currFramelRitghtEY_B_u * 0.125f , 0);
			}
			
			
			
		}
	}
}
