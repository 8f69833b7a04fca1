/// <summary>
/// Twenty-six screen identifiers numbered 0 to 25 in order, with None at 0 and Ranks at 25.
/// </summary>
public enum ViewType
{
	None,
	Challenge,
	Nickname,
	Settings,
	Setup,
	Shop,
	Signup,
	Splash,
	Login,
	Lobby,
	ExtraCards,
	Profile,
	HotSeat,
	SubChallenges,
	Merge,
	Credits,
	MergeWithFacebook,
	PowerCards,
	CraftCards,
	BoosterPurchased,
	CardsUsage,
	Leaderboards,
	Blitz,
	SelectTeam,
	MissionPacks,
	Ranks
}
