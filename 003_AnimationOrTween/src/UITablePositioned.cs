/// <summary>
/// The game's list table: lays its rows out as UITable does (Reposition, repositionNow, columns,
/// onReposition).
/// </summary>
public class UITablePositioned : UITable
{
}
