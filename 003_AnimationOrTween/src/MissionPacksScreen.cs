/*
 * Builds the mission pack list each time the screen is enabled and destroys it when disabled.
 * OnEnable subscribes to ShowSubChallenges before drawing, and OnDisable removes every drawn child
 * and unsubscribes, so the two stay paired. Picking a pack stores it in
 * ChallengesForm.currentChallengePack, where mission rows read their images, and then opens the
 * sub-challenge form.
 */
using UnityEngine;
using System.Collections.Generic;

public class MissionPacksScreen : MonoBehaviour
{
    public UITablePositioned missionContainer;

    public GameObject missionPackPrefab;

    private void OnEnable()
    {
        Messenger.AddListener<ChallengePack>("ShowSubChallenges", ShowSubChallenges);
        DrawPacks();
    }

    private void OnDisable()
    {
        for (int i = missionContainer.transform.childCount - 1; i >= 0; i--)
        {
            Destroy(missionContainer.transform.GetChild(i).gameObject);
        }
        Messenger.RemoveListener<ChallengePack>("ShowSubChallenges", ShowSubChallenges);
    }

    public void ShowSubChallenges(ChallengePack pack)
    {
        ChallengesForm.currentChallengePack = pack;
        GUIController.Instance.SM_ShowSubChallengesForm();
    }

    private void DrawPacks()
    {
        // Restores the cached challenge config before reading it. The loop runs up to GetPackCount
        // and uses that bound to index the pack list.
        ChallengesConfigCacheManager.Instance.Restore();
        int count = ChallengesConfigCacheManager.Instance.GetPackCount();
        List<ChallengePack> packs = ChallengesConfigCacheManager.Instance.GetPackList();
        UIScrollView scrollView = missionContainer.transform.parent.gameObject.GetComponent<UIScrollView>();
        for (int j = 0; j < count; j++)
        {
            // A pack is shown only when its AvatarUID maps to a team, and that team's Id, cast to
            // a product id, gives a product with status 0. Each shown row gets a UIDragScrollView,
            // so dragging the row scrolls the parent view.
            if (TeamsConfig.Instance.GetTeamByUID(packs[j].AvatarUID) != null)
            {
                Product product = ShopController.Instance.GetProduct((ShopController.ProductIDs)TeamsConfig.Instance.GetTeamByUID(packs[j].AvatarUID).Id);
                if (product != null && product.status == 0)
                {
                    GameObject containerAdd = NGUITools.AddChild(missionContainer.gameObject, missionPackPrefab);
                    containerAdd.GetComponent<ChallengePackPrefab>().FillInfo(packs[j]);
                    containerAdd.AddComponent<UIDragScrollView>().scrollView = scrollView;
                }
            }
        }

        missionContainer.Reposition();
        // Sets the clip width to the screen. viewWidth is the world x of the right screen edge
        // doubled, so 1.6 gives 3.2; this treats the view as centered on x 0. Content wider than
        // that resets the scroll position, and narrower content turns scrolling off.
        missionContainer.onReposition = delegate
                                        {
                                            float contentWidth = NGUIMath.CalculateAbsoluteWidgetBounds(missionContainer.transform).size.x;
                                            Camera cam = UICamera.FindCameraForLayer(16).camera;
                                            Vector3 rightBoundary = new Vector3(cam.pixelWidth, 0, 0);
                                            float viewWidth = cam.ScreenToWorldPoint(rightBoundary).x * 2;
                                            UIPanel panel = missionContainer.transform.parent.GetComponent<UIPanel>();
                                            panel.baseClipRegion = new Vector4(panel.baseClipRegion.x, panel.baseClipRegion.y, viewWidth, panel.baseClipRegion.w);
                                            if (contentWidth > viewWidth)
                                            {
                                                scrollView.ResetPosition();
                                            }
                                            else
                                            {
                                                scrollView.enabled = false;
                                            }
                                        };
    }
}
