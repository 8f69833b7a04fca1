// The Behave editor's part and no more: it builds a library, edits it, saves it through the library's
// protobuf model (Behave.Debugger.Serializer), loads it back and prints it, then loads a truncated copy.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Behave.Debugger;
using Behave.NewAssets;
using Action = Behave.NewAssets.Action;

static class Program
{
	static string Show(Component component)
	{
		string name = component.GetType().Name + (component is Action action ? " " + action.Name : "");
		if (component is Reference reference) { return name + " " + reference.Target.m_Name + string.Concat(reference.m_ParameterValues.Select(v => " " + v.m_Parameter.m_Name + "=" + v.m_FloatValue)); }
		name += string.Concat(component.Parameters.Select(p => " (" + p.m_Type + " " + p.m_Name + ")"));
		if (!(component is OutputComponent output)) { return name; }
		return name + " [" + string.Join(", ", output.Output.Select(c => (c.Enabled ? "" : "off: ") + Show(c.To))) + "]";
	}

	static void Main(string[] args)
	{
		string path = Path.Combine(Path.GetTempPath(), "Soldier.library");
		Library library = new Library();
		Tree enemy = library.Add(new Tree("Enemy", library)), patrol = library.Add(new Tree("Patrol", library));
		Selector root = new Selector(enemy);
		enemy.BaseConnection = new Connection(null, root);
		Action attack = new Action(enemy) { Name = "Hit" };
		new Connection(root, attack);
		// An action converted from the older model (Behave.Assets), as the editor converts an old library.
		Action walk = (Action)Component.Copy(new Behave.Assets.Action { Name = "Walk" }, new Dictionary<Behave.Assets.Tree, Tree>(), patrol);
		patrol.BaseConnection = new Connection(null, walk);
		Reference reference = new Reference(patrol, enemy);
		library.Add(new AgentBlueprint("Soldier") { BaseClass = "MonoBehaviour" }).Add(enemy);

		// The edits: a rename, a parameter (the reference gets a value for it), a link.
		attack.Name = "Attack the target!";
		walk.Add(new Parameter { m_Name = "Speed", m_Type = ParameterType.Float, m_Component = walk });
		reference.m_ParameterValues[0].m_FloatValue = 2.5f;
		new Connection(root, reference).Enabled = false;

		using (FileStream file = File.Create(path)) { new Serializer().Serialize(file, library); }
		Console.WriteLine("saved " + path + " (" + new FileInfo(path).Length + " bytes), dirty: " + library.IsDirty);
		Library loaded;
		using (FileStream file = File.OpenRead(path)) { loaded = (Library)new Serializer().Deserialize(file, null, typeof(Library)); }
		foreach (Tree tree in loaded.Trees) { Console.WriteLine("tree " + tree.m_Name + ": " + Show(tree.BaseConnection.To)); }
		foreach (AgentBlueprint blueprint in loaded.m_AgentBlueprints) { Console.WriteLine("blueprint " + blueprint.Name + " : " + blueprint.BaseClass + ", trees " + string.Join(", ", blueprint.SupportedTrees.Select(t => t.m_Name))); }

		byte[] bytes = File.ReadAllBytes(path);
		File.WriteAllBytes(path, bytes.Take(bytes.Length / 2).ToArray());
		try { using (FileStream file = File.OpenRead(path)) { new Serializer().Deserialize(file, null, typeof(Library)); } }
		catch (Exception e) { Console.WriteLine("truncated file refused: " + e.GetType().Name + ": " + e.Message); }
	}
}
