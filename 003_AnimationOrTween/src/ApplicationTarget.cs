/// <summary>
/// Three choices numbered from zero, so an unset field defaults to Target.
/// </summary>
public enum ApplicationTarget
{
	Target,
	Owner,
	Self
}
