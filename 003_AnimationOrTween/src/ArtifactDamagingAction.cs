/*
 * Spawns damager units on the tiles of victory units whose health is above the game's minimum, and
 * runs per-turn unit processing. ArtifactsDamagingAction picks the target tiles and may show a
 * countdown popup. Its OnCancel then creates the damagers, and the last creation's completion
 * calls FinishAction. PerTurnAction either starts units' turns at once or waits until every alive
 * unit reports its turn end.
 */
using System;
using UnityEngine;

public class ArtifactsDamagingAction:GameAction
	{
		public const int UID = 4;
		public Callback OnCancelCallback;
		public int cardposition;
		bool isCanceled;
		private BetterList<Tile> list = new BetterList<Tile>();

		public ArtifactsDamagingAction()
		{
	
		}

		public override void ActionStartInternal()
		{
			isStarted = true;
			list.Clear ();
			isCanceled = false;
			// This stays set until FinishAction, so it covers the whole popup and spawning phase.
			GameController.Instance.needLimitingMinHelth = true;
			bool isChallenge = NetworkController.Instance.currentGame.gameMode == 0;
			int maxHP = 0;
			Tile maxHpTile = null;
			foreach (var u in BaseUnit.GetAliveUnits())
			{
				if (u is VictoryUnit && u.IsAlive)
				{
					// Outside challenge mode only one tile is kept: the strictly highest health
					// above MinimumHealth. On a tie the first unit found wins, so healths 12, 20,
					// 20 with a minimum of 10 pick the first 20.
					if (!isChallenge && u.CurrentHealth > maxHP && u.CurrentHealth > NetworkController.Instance.currentGame.MinimumHealth)
					{
						maxHP = u.CurrentHealth;
						maxHpTile = u.GetTile();
                    }

                    if (isChallenge && u.CurrentHealth > NetworkController.Instance.currentGame.MinimumHealth)
                    {
                        list.Add(u.GetTile()); 
                    }
                    
				}
			}
			if (!isChallenge && maxHpTile!=null)
			{
				list.Add(maxHpTile);
			}
            
			if (list.size > 0)
			{
				// Every popup outcome (timeout, choice, cancel) leads to OnCancel, while replays
				// and games without a timer spawn at once.
				if (!GameController.Instance.SkipReplay && !GameController.Instance.IsReplaying() && NetworkController.Instance.currentGame.timerValue>0)
				{
					var popupGO = UnityEngine.Object.Instantiate(
						ResourcesHelper.Load("HUD/TimeExpiredPopup", typeof(GameObject)) as GameObject) as GameObject;
					var popup = popupGO.GetComponent<ConfirmPopup>();
					popup.onTimeOut = OnCancel;
					popup.onChoice1 = OnCancel;
					popup.onCancel = OnCancel;
					popup.Lifetime = 7;
					popup.timerText = Localization.Localize("const_ContinueTimer");
					PopupStack.Instance.OpenPopup(popupGO);
				}
				else
				{
					OnCancel();
				}
			}
			else
			{
				FinishAction();
			}
		}

		void OnCancel()
		{
			// Stops a second popup callback from spawning the damagers twice.
			if (isCanceled)
				return;
			for (int i = 0; i < list.size; i++)
			{
				DebugUtils.Log("createDAMAGER - " + i+" "+list.size);

				var cmd = new CreateUnitCommand();
				cmd.identifier = "Units/ArtifactsDamager";
				cmd.tile = list [i];
				cmd.ShowAnimation = false;
				// Only the last command gets a completion, so FinishAction runs once, after any
				// handlers already on OnCancelCallback.
				if (i == list.size - 1)
				{
					OnCancelCallback += FinishAction;
					cmd.OnComplete = OnCancelCallback;
				}
				GameController.Instance.PerformCommand(cmd);
			}
			isCanceled = true;
		}

		void FinishAction()
		{
			GameController.Instance.IsTurnTimerPaused = false;
			GameController.Instance.needLimitingMinHelth = false;
			isStarted = false;
		}

		public override GameActionData GetActionData()
		{
			return new GameActionData
			{
				UID = UID
			};
		}

		public override void SetupActionFromData(GameActionData actionData)
		{

		}
}

/// <summary>
/// действие которое выполняет каджый игровой ход
/// </summary>
public class PerTurnAction:GameAction
	{
		private bool isTimerBased;

		public PerTurnAction(bool pIsTimerBased)
		{
			isTimerBased = pIsTimerBased;
		}

		public override void  ActionStartInternal()
		{
			if (!isTimerBased)
			{
				BaseUnit.ExecuteUnitsTurnStart();
			}
			else
			{
				isStarted = true;
				// Counts alive units once, and the callback clears isStarted after that many
				// calls, so three alive units need three calls.
				var totalCount = BaseUnit.GetAliveUnits().Count;
				var callback = new Callback(() => {
					totalCount--;
					if(totalCount == 0)
					{
						isStarted = false;
					}
				});
				BaseUnit.ExecuteUnitsTurnEnd(callback);
			}
		}

		public override GameActionData GetActionData()
		{
			return null;
		}

		public override void SetupActionFromData(GameActionData actionData)
		{
		}
	}
