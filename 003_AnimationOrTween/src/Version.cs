/// <summary>
/// Build version of the client: MAIN.MINOR names the asset bundles of this version, Revision is shown
/// on the version label.
/// </summary>
public static class Version
{
	public const int MAIN = 1;
	public const int MINOR = 0;
	public const int Revision = 0;
}
