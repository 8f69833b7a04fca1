/// <summary>
/// Deck type sent with a team setup (GUIController.SetCurrentDeckType takes an int): SetupForm uses
/// 0 for a standard and 1 for a quick deck; a free team's deck is the next value.
/// </summary>
public static class DeckType
{
	public const int Free = 2;
}
