/*
 * Closes the generic property change command over Tile and adds nothing of its own.
 */
using UnityEngine;

public class TilePropertyChangeCommand : PropertyChangeCommand<Tile>
{
 
}
