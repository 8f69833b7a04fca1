using UnityEngine;
using Xunit;

namespace Game.Tests
{
	// Rules the match's unit presentation rests on: which clip a character plays for an animation
	// type (an ability's clip replaces the unit's own while the effect runs; an override wins; the
	// "NONE_ANIMATION" override plays nothing; a state waits only for a clip that exists), and
	// submesh changes undo with their action.
	public class UnitPresentationTests : System.IDisposable
	{
		readonly Play play = new Play();

		public void Dispose()
		{
			play.Dispose();
		}

		static CharacterAnimation NewCharacter(params string[] clips)
		{
			GameObject go = new GameObject("unit");
			Animation animation = go.AddComponent<Animation>();
			foreach (string clip in clips)
				animation.AddClip(new AnimationClip(), clip);
			CharacterAnimation controller = go.AddComponent<CharacterAnimation>();
			controller._animation = animation;
			return controller;
		}

		[Fact]
		public void AbilityClipReplacesTheTypeWhileItRuns()
		{
			CharacterAnimation controller = NewCharacter("idle", "cast_fire");

			Assert.False(controller.HasAnimation(AnimationType.ATTACK));
			controller.AddChangeableAnimation(AnimationType.ATTACK, "cast_fire");
			Assert.True(controller.HasAnimation(AnimationType.ATTACK));
			controller.RemoveChangeableAnimation(AnimationType.ATTACK, "cast_fire");
			Assert.False(controller.HasAnimation(AnimationType.ATTACK));
		}

		[Fact]
		public void NoneOverridePlaysNothingAndAnEmptyOverrideRestoresTheType()
		{
			CharacterAnimation controller = NewCharacter("idle", "attack");

			controller.OverrideAnimation(AnimationType.ATTACK, "NONE_ANIMATION");
			Assert.False(controller.HasAnimation(AnimationType.ATTACK));
			controller.OverrideAnimation(AnimationType.ATTACK, "");
			Assert.True(controller.HasAnimation(AnimationType.ATTACK));
		}

		[Fact]
		public void HidingASubmeshIsUndoneWithItsCommand()
		{
			SubMesh helmet = new SubMesh(null, "helmet", 0, null);
			SubmeshChangeCommand command = new SubmeshChangeCommand();
			command.submesh = helmet;
			command.op = SubmeshChangeCommand.SubmeshOperation.HIDE;

			command.Execute();
			Assert.False(helmet.Enabled);
			command.Undo();
			Assert.True(helmet.Enabled);
		}

	}
}
