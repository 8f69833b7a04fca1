/*
 * Shows one challenge pack with its thumbnail scaled to a fixed width, its localized name, and
 * collected versus possible stars. A chest sprite opens once the pack counts as completed. Other
 * calls mark the pack passed (normal shader, clickable collider) or locked (greyscale shader,
 * collider off), and a click broadcasts the pack.
 */
using UnityEngine;

public class ChallengePackPrefab : MonoBehaviour {

	public UILabel name;
	public ChallengePack challengePack;
	public UILabel completedLabel;
	public UILabel progressStars;
	public UISprite chestSprite;

	public UITexture iconTexture;
	public Shader normalShader;
	public Shader greyScaleShader;
	public int withOfTexture = 320;

	public void FillInfo(ChallengePack challengePack) {
		this.challengePack = challengePack;
		ResourcesHelper.UnloadTexture (iconTexture);
		ResourcesHelper.LoadTexture (iconTexture, challengePack.thumbnailUrl);

		iconTexture.width = withOfTexture;
		// Height keeps the texture's aspect ratio at the set width. For example, a 640x480 texture
		// at width 320 gives 480 × (320 / 640) = 240.
		iconTexture.height = (int)(iconTexture.mainTexture.height * ((float)withOfTexture / (float)iconTexture.mainTexture.width));

		FillInfo ();
	}

	/// <summary>
	/// Refreshes the stars, chest and name from the stored pack, so it relies on the overload above
	/// having set challengePack first.
	/// </summary>
	public void FillInfo () {
		FillLabelChest ();

		name.gameObject.GetComponentInChildren<UILocalize> ().key = challengePack.name;
		name.gameObject.GetComponentInChildren<UILocalize> ().Localize();
	}

	private void FillLabelChest() {

		int numStars = ChallengesConfigCacheManager.Instance.CalculateNumberOfPossibleStarsInPack(challengePack.uid);
		int wonStars = ChallengesConfigCacheManager.Instance.CalculateCollectedStarsForPack(challengePack.uid);
		progressStars.text = wonStars + "/" + numStars;
		chestSprite.spriteName = ChallengesConfigCacheManager.Instance.IsChallengePackCompleted(challengePack.uid, true, true)?"treasure_chest_mission_open":"treasure_chest_mission";
	}

	void FillCompletedBar() {
		ChallengePack originalPack = ChallengesConfigCacheManager.Instance.GetOriginalChallengeByUID(challengePack);
		FillLabelComplete ();

		iconTexture.MakePixelPerfect();
	}

	public void FillLabelComplete () {
		int challengesLength = ChallengesConfigCacheManager.Instance.GetNumChallenges(challengePack.uid);
		int currentPackLength = challengePack.challengesUIDS.Count;
		// The passed text combines the cache's challenge count for the pack with the length of
		// this pack's UID list. The label turns green only when the two are equal.
		completedLabel.text = string.Format(Localization.Localize("const_Passed"),challengesLength,currentPackLength);
		if (challengesLength == currentPackLength)
		{
			completedLabel.color = GameSettings.instance.colorGreenChallenge;
		}
		iconTexture.shader = normalShader;
		iconTexture.transform.parent.collider.enabled = true;
	}

	public void FillNotAvailableLabel(int missingPackUID){
		completedLabel.text = string.Format(Localization.Localize("const_Required"), missingPackUID);
		iconTexture.shader = greyScaleShader;
		iconTexture.transform.parent.collider.enabled = false;
	}

	public void SM_ButtonClicked() {
		Messenger.Broadcast<ChallengePack>("ShowSubChallenges", challengePack);
	}
}
