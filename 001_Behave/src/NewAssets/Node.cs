using ProtoBuf;

namespace Behave.NewAssets
{
	/// <summary>
	/// The root of the component hierarchy: a position in the editor's canvas. Every concrete node
	/// is a Component, serialized as sub-item 101.
	/// </summary>
	[ProtoContract(Name="Node"), ProtoInclude(101, typeof(Component))]
	internal abstract class Node : Asset
	{
		[ProtoMember(1, Name = "Position")]
		internal Point m_Position = new Point();

		internal Node()
		{
		}

		public Node(Node original)
		{
			m_Position = new Point(original.Position.X, original.Position.Y);
		}

		public Point Position
		{
			get { return m_Position; }
			set
			{
				if (m_Position == value) { return; }
				m_Position = value;
				IsDirty = true;
			}
		}
	}

	/// <summary>
	/// A class rather than a struct: the serializer tells a missing position by null.
	/// </summary>
	[ProtoContract(Name="Point")]
	internal class Point
	{
		[ProtoMember(1, Name = "X")]
		internal float m_X;

		[ProtoMember(2, Name = "Y")]
		internal float m_Y;

		internal Point()
		{
		}

		public Point(float x, float y)
		{
			m_X = x;
			m_Y = y;
		}

		public float X { get { return m_X; } }

		public float Y { get { return m_Y; } }
	}
}
