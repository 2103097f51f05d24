namespace DRANEVIK
{
	/// <summary>
	/// Chooses the avatar's animator controllers by sex. It lives on the avatar object.
	/// </summary>
	public class AvatarManager : SingletonComponent<AvatarManager>
	{
		public string GetAnimController(Sex sex)
		{
			return sex == Sex.Female ? "DranevikFemale" : "DranevikMale";
		}

		public string GetAnimFaceController(Sex sex)
		{
			return sex == Sex.Female ? "DranevikFemaleFace" : "DranevikMaleFace";
		}
	}
}
