/// <summary>
/// Eight operations numbered 0 to 7, each Scaled member sitting four above its plain one.
/// </summary>
public enum ModifierOperation
{
	Multiply,
	AddToBaseAbs,
	AddToBasePerc,
	AddToFinalAbs,
	MultiplyScaled,
	AddToBaseAbsScaled,
	AddToBasePercScaled,
	AddToFinalAbsScaled
}
