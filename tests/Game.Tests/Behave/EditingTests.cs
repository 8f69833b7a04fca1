/*
 * Tests for editing operations on the Behave.NewAssets tree model: forming a subtree into its own
 * tree, deleting a node, copying, and the rules for names, parameters and the dirty flag. Each
 * test starts from NewTree, a fresh library with a single Selector root, and then checks both the
 * moved or copied nodes and the links left behind.
 */
using System.Collections.Generic;
using Behave.NewAssets;
using Xunit;
using Action = Behave.NewAssets.Action;

namespace Game.Tests
{
	public class EditingTests
	{
		/// <summary>
		/// The root is attached through a Connection whose source is null, which becomes the tree's
		/// BaseConnection; the other tests hang nodes below this root.
		/// </summary>
		static Tree NewTree(out Selector root)
		{
			Library library = new Library();
			Tree tree = library.Add(new Tree(library.UniqueTreeName, library));
			root = new Selector(tree);
			tree.BaseConnection = new Connection(null, root);
			return tree;
		}

		[Fact]
		public void FormNewTreeMovesTheSubtreeAndLeavesAReference()
		{
			Tree tree = NewTree(out Selector root);
			Sequence branch = new Sequence(tree) { Position = new Behave.NewAssets.Point(120, 300) };
			new Connection(root, branch);
			Action leaf = new Action(tree) { Name = "Leaf", Position = new Behave.NewAssets.Point(150, 400) };
			new Connection(branch, leaf);

			// The branch and its leaf move into a new tree in the same library, and the root's
			// link now points at a Reference to that tree.
			Tree formed = Component.FormNewTree(branch);

			Assert.Equal("NewTree1", formed.m_Name);
			Sequence copy = Assert.IsType<Sequence>(formed.BaseConnection.To);
			// The copied top node is placed at X 0 and the default Y, whatever its old position
			// was.
			Assert.Equal(new[] { 0f, Component.kDefaultYPosition }, new[] { copy.Position.X, copy.Position.Y });
			Action leafCopy = Assert.IsType<Action>(copy.Output[0].To);
			// The leaf keeps its offset from the branch: X 150 − 120 gives 30, and Y ends at 170.
			Assert.Equal(new[] { "Leaf", "30", "170" }, new[] { leafCopy.Name, leafCopy.Position.X.ToString(), leafCopy.Position.Y.ToString() });
			// Only the two moved nodes are in the new tree; the root stays behind.
			Assert.Equal(2, formed.Components.Count);
			Reference reference = Assert.IsType<Reference>(root.Output[0].To);
			Assert.Same(formed, reference.Target);
			Assert.DoesNotContain(branch, tree.Components);
			Assert.DoesNotContain(leaf, tree.Components);
			Assert.False(reference.Dangling);

			// A parameter added to a node of the formed tree shows up as a value in the Reference
			// that points at that tree, and it disappears again when the parameter is removed.
			Parameter speed = new Parameter { m_Name = "Speed", m_Type = ParameterType.Float, m_Component = leafCopy };
			leafCopy.Add(speed);
			Assert.Same(speed, Assert.Single(reference.m_ParameterValues).m_Parameter);
			leafCopy.Remove(speed);
			Assert.Empty(reference.m_ParameterValues);
		}

		[Fact]
		public void DeleteUnlinksEveryNeighbour()
		{
			Tree tree = NewTree(out Selector root);
			Repeater repeater = new Repeater(tree);
			Connection input = new Connection(root, repeater);
			Action child = new Action(tree), control = new Action(tree);
			new Connection(repeater, child);
			// Passing true attaches this node as the repeater's control link rather than as an
			// ordinary child, so deletion is checked on both kinds of link.
			new Connection(repeater, control, true);

			Component.Delete(repeater);

			Assert.DoesNotContain(repeater, tree.Components);
			Assert.DoesNotContain(input, root.Output);
			Assert.Null(child.Input);
			Assert.Null(control.Input);
			// A node left with no input counts as dangling.
			Assert.True(child.Dangling);
		}

		[Fact]
		public void CopyCarriesTheSubtreeAndParameters()
		{
			Tree tree = NewTree(out Selector root);
			Action leaf = new Action(tree) { Name = "Leaf" };
			// The link is disabled so the test can check that the copy keeps the Enabled flag.
			new Connection(root, leaf).Enabled = false;
			leaf.Add(new Parameter { m_Name = "Range", m_Component = leaf });

			Selector copy = (Selector)Component.Copy(root, tree);

			Action leafCopy = Assert.IsType<Action>(copy.Output[0].To);
			Assert.NotSame(leaf, leafCopy);
			Assert.False(copy.Output[0].Enabled);
			// The copied parameter points at the copied leaf, not the original one.
			Assert.Same(leafCopy, leafCopy.Parameters[0].Component);
			// Copy also accepts an action from the Behave.Assets namespace and turns it into a
			// NewAssets action in this tree; an empty tree map is passed.
			Action converted = Assert.IsType<Action>(Component.Copy(new Behave.Assets.Action { Name = "Old" }, new Dictionary<Behave.Assets.Tree, Tree>(), tree));
			Assert.Equal("Old", converted.Name);
			// Five components: the root, the leaf, the copied selector, its copied leaf and the
			// converted action.
			Assert.Equal(5, tree.Components.Count);
		}

		[Fact]
		public void NamesParametersAndDirtyFollowTheEditorRules()
		{
			Tree tree = NewTree(out Selector root);
			Action action = new Action(tree);
			// The flag is cleared first, so the rename alone must set it again.
			tree.Library.IsDirty = false;

			action.Name = "Attack the 2nd target!";

			// Spaces and punctuation are dropped from the name, and digits are kept.
			Assert.Equal("Attackthe2ndtarget", action.Name);
			Assert.True(tree.Library.IsDirty);
			// Checked case by case, this Selector accepts one parameter and this Action accepts
			// three.
			Assert.True(Component.CanAddParameter(root));
			root.Add(new Parameter { m_Component = root });
			Assert.False(Component.CanAddParameter(root));
			action.Add(new Parameter { m_Component = action });
			action.Add(new Parameter { m_Component = action });
			Assert.True(Component.CanAddParameter(action));
			action.Add(new Parameter { m_Component = action });
			Assert.False(Component.CanAddParameter(action));
		}
	}
}
