/// <summary>
/// Ascending queue numbers from Background at 1000 up to Overlay at 4000, with AlphaTest at 2450.
/// </summary>
public enum RenderQueue
{
	Background = 1000,
	Geometry = 2000,
	AlphaTest = 2450,
	Transparent = 3000,
	Overlay = 4000
}
