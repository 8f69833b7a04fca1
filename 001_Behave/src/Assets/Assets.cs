using Behave.NewAssets;

namespace Behave.Assets
{
	/// <summary>
	/// The older asset model, kept so its libraries convert to Behave.NewAssets through the
	/// conversion constructors (Component.Copy finds them by the class name).
	/// </summary>
	internal abstract class Component
	{
		public bool Invert;
		public bool Instant;
		public string Context = string.Empty;
		public string Comment = string.Empty;
		public Point Position = new Point();
	}

	internal class Action : Component
	{
		public string Name = "NewAction";
		public string StringParameter = string.Empty;
		public float FloatParameter;
	}

	internal class Tree
	{
	}
}
