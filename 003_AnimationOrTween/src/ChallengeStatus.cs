/// <summary>
/// Status of a challenge (mission) sent to the server as an int; the game sets only Claimed.
/// </summary>
public enum ChallengeStatus
{
	Claimed
}
