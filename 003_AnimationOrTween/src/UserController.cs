/// <summary>
/// The signed-in user's trophies (achievements), looked up by their code. A trophy counts as earned
/// when its state is not 0.
/// </summary>
public class UserController
{
	/// <summary>Texture shown for a secret trophy that is not earned yet.</summary>
	public const string trophy_secret_locked = "Trophies/trophy_secret_locked";

	public static readonly UserController Instance = new UserController();

	public class Trophies
	{
		public TrophyDetails[] trophies = new TrophyDetails[0];
	}

	public Trophies userTrophies = new Trophies();

	public TrophyDetails GetTrophyById(string code)
	{
		return System.Array.Find(userTrophies.trophies, trophy => trophy.code == code);
	}

	public bool HasAchievment(string code)
	{
		TrophyDetails trophy = GetTrophyById(code);
		return trophy != null && trophy.state != 0;
	}
}
