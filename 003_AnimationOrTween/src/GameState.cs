/// <summary>
/// Playing is 0, so default(GameState) is Playing.
/// </summary>
public enum GameState
{
	Playing,
	Won,
	Lost
}
