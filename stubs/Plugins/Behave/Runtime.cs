// Replacement of the Behave behaviour-tree runtime (Behave.Runtime), written from the calls of the
// generated library (002_part) and of AISimple.
using System;
using System.Reflection;

namespace Behave.Runtime
{
	public enum BehaveResult { Running, Success, Failure }

	public delegate BehaveResult TickForward(Tree sender);

	public delegate void ResetForward(Tree sender);

	/// <summary>
	/// The game entity a tree runs for: the fallback tick and reset of actions that have no
	/// forward bound.
	/// </summary>
	public interface IAgent
	{
		BehaveResult Tick(Tree sender);
		void Reset(Tree sender);
		int SelectTopPriority(Tree sender, params int[] IDs);
	}

	public static class Core
	{
		/// <summary>
		/// Nothing to set up here: each tree binds its own forwards.
		/// </summary>
		public static void Init()
		{
		}
	}

	/// <summary>
	/// The runtime's clock and log: the engine's.
	/// </summary>
	public static class Resources
	{
		public static float Time
		{
			get { return UnityEngine.Time.time; }
		}

		public static void LogError(string message)
		{
			UnityEngine.Debug.LogError(message);
		}
	}

	/// <summary>
	/// Base of the generated trees. A tree is bound to one agent by Init; Tick and Reset without
	/// arguments run it for that agent.
	/// </summary>
	public abstract class Tree
	{
		private IAgent m_Agent;

		protected Tree()
		{
		}

		protected void Init(IAgent agent)
		{
			m_Agent = agent;
		}

		public BehaveResult Tick()
		{
			return Tick(m_Agent, this, null);
		}

		public void Reset()
		{
			Reset(m_Agent, this, null);
		}

		public abstract Type LibraryActions { get; }
		public abstract string Name { get; }
		public abstract float Frequency { get; }
		public abstract bool TickActive { get; }
		public abstract int ActiveContext { get; set; }
		public abstract int ActiveID { get; }
		public abstract string ActiveStringParameter { get; }
		public abstract float ActiveFloatParameter { get; }
		public abstract IAgent ActiveAgent { get; }
		public abstract object ActiveData { get; }
		public abstract int LastTicked { get; }
		public abstract int LastTickedAction { get; set; }
		public abstract int LastTickedDecorator { get; set; }
		public abstract float LastTickTime { get; }
		public abstract int ActiveComponent { get; }
		public abstract bool TickInit { get; }
		public abstract Tree ActiveReferenceTree { get; }
		public abstract int DataSize { get; }
		public abstract bool DebugAvailable { get; }
		public abstract byte[] AssetData { get; }
		public abstract bool Plugged { get; set; }

		public abstract BehaveResult Tick(IAgent agent, Tree sender, object data);
		public abstract void Reset(IAgent agent, Tree sender, object data);
		public abstract BehaveResult TickAgent(int id, bool init, Tree sender, string stringParameter, float floatParameter);
		public abstract void ResetAgent(int id, Tree sender, string stringParameter, float floatParameter);
		public abstract bool SetInitForward(int id, TickForward init);
		public abstract bool SetTickForward(int id, TickForward tick);
		public abstract bool SetResetForward(int id, ResetForward reset);
		public abstract void ReflectForwards(object target);
		public abstract void ResetForwards();

		/// <summary>
		/// Binds the target's methods "Init" + name, "Tick" + name (BehaveResult (Tree)) and
		/// "Reset" + name (void (Tree)), of any visibility, as the forwards of action id.
		/// </summary>
		protected void ReflectForwards(object target, int id, string name)
		{
			TickForward init = (TickForward)Forward(target, "Init" + name, typeof(TickForward));
			if (init != null) { SetInitForward(id, init); }
			TickForward tick = (TickForward)Forward(target, "Tick" + name, typeof(TickForward));
			if (tick != null) { SetTickForward(id, tick); }
			ResetForward reset = (ResetForward)Forward(target, "Reset" + name, typeof(ResetForward));
			if (reset != null) { SetResetForward(id, reset); }
		}

		private static Delegate Forward(object target, string methodName, Type forwardType)
		{
			MethodInfo signature = forwardType.GetMethod("Invoke");
			MethodInfo method = target.GetType().GetMethod(methodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, new Type[] { typeof(Tree) }, null);
			if (method == null || method.ReturnType != signature.ReturnType) { return null; }
			return Delegate.CreateDelegate(forwardType, target, method);
		}
	}
}
