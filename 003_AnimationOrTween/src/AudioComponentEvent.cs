/// <summary>
/// Event kinds AudioComponent raises: Create from Start, Destroy from OnDestroy.
/// </summary>
public enum AudioComponentEvent
{
	Create,
	Destroy
}
