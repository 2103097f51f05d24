using UnityEngine;

namespace DRANEVIK
{
	/// <summary>
	/// Chooses the avatar's animator controllers by sex. It lives on the avatar object.
	/// </summary>
	public class AvatarManager : SingletonComponent<AvatarManager>
	{
		public string maleAnimController = "DranevikMale";
		public string femaleAnimController = "DranevikFemale";
		public string maleAnimFaceController = "DranevikMaleFace";
		public string femaleAnimFaceController = "DranevikFemaleFace";

		public string GetAnimController(Sex sex)
		{
			return sex == Sex.Female ? femaleAnimController : maleAnimController;
		}

		public string GetAnimFaceController(Sex sex)
		{
			return sex == Sex.Female ? femaleAnimFaceController : maleAnimFaceController;
		}
	}
}
