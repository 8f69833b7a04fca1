/*
 * Fills a popup with one trophy widget per trophy entry, taken from the current game or from a
 * passed array, and centres the row in its panel. Each fill hooks Reposition into the grid's
 * layout callback, so centring runs after the grid places the widgets.
 */
using UnityEngine;
using System;


/// <summary>
/// Script for displaying a popup for trophy earned
/// </summary>
public class TrophiesPopup : Popup
{
    public UIGrid trophiesList;
    public GameObject trophiePrefab;
    private BetterList<GameObject> grids = new BetterList<GameObject>();
    /// <summary>
    /// The list's position before any centring. Each centring offsets from this value, so repeated
    /// calls don't pile up.
    /// </summary>
    private Vector3 trophiesListBasePosition;
    private bool trophiesListBasePositionSet = false;
    /// <summary>
    /// Pops this popup off the stack before calling onCancel, which is skipped when no handler is
    /// set.
    /// </summary>
    private void SM_ClosePopup()
    {
        PopupStack.Instance.OnClose();

        if (onCancel != null)
        {
            onCancel();    
        }
    }

    void OnEnable()
    {
        fireShowPopup();
    }

    void OnDisable()
    {
    }

    public void ReplenishTrophies()
    {
        TrophyDetails[] details = NetworkController.Instance.currentGame.trophyDetails;

        for (int i=0; i<details.Length; ++i)
        {
            GameObject trophPrefInstance = (GameObject) UnityEngine.Object.Instantiate(trophiePrefab);
            trophPrefInstance.transform.parent = trophiesList.transform;
            trophPrefInstance.transform.localPosition = Vector3.zero;
            trophPrefInstance.GetComponent<ProfileTrophy>().InitData(details[i]);
            grids.Add(trophPrefInstance);
            
        }

        // The bounds measured in Reposition depend on where the grid places the new children, so
        // centring waits for the grid's callback.
        trophiesList.GetComponent<UIGrid>().onReposition = Reposition;
        trophiesList.GetComponent<UIGrid>().Reposition();
    }

    public void Reposition()
    {
        Transform pan = trophiesList.transform.parent;
        Bounds b = NGUIMath.CalculateRelativeWidgetBounds(pan, trophiesList.transform);

        float widthOfTrophiesBG = UIPanel.Find(trophiesList.transform).GetViewSize().x;
        if (!trophiesListBasePositionSet)
        {
            trophiesListBasePosition = trophiesList.transform.localPosition;
            trophiesListBasePositionSet = true;
        }
        // Shifts the list by half the unused width, minus 5. For a view 600 wide and content 400
        // wide, the shift is (600 - 400) / 2 - 5 = 95.
        trophiesList.transform.localPosition = trophiesListBasePosition + new Vector3((widthOfTrophiesBG - b.size.x) / 2 - 5, 0, 0);
    }

    public void IM_Reposition()
    {
        // Lays out the grid again, then resets the scroll view and zeroes the scroll panel's local
        // offset.
        trophiesList.Reposition();
        trophiesList.transform.parent.GetComponent<UIScrollView>().ResetPosition();
        trophiesList.transform.parent.localPosition = Vector3.zero;
    }

    /// <summary>
    /// An empty array adds nothing but still lays out and centres the grid.
    /// </summary>
    public void ReplenishTrophies(TrophyDetails[] trophyDetails)
    {
        TrophyDetails[] details = trophyDetails;

        for (int i=0; i<details.Length; ++i)
        {
            GameObject trophPrefInstance = (GameObject) UnityEngine.Object.Instantiate(trophiePrefab);
            trophPrefInstance.transform.parent = trophiesList.transform;
            trophPrefInstance.transform.localPosition = Vector3.zero;
            trophPrefInstance.GetComponent<ProfileTrophy>().InitData(details[i]);
            grids.Add(trophPrefInstance);
        }

        trophiesList.GetComponent<UIGrid>().onReposition = Reposition;
        trophiesList.GetComponent<UIGrid>().Reposition();
    }
}
