/*
 * Fills a friend detail panel from a PreferencesResponse: name, avatar tinted with the host
 * colour, rank icon and name, and which friend and game buttons show. Three flags derived from
 * accept, isFriendly and requested choose between the friend buttons, add, accept/decline and the
 * request label. The accept and decline buttons call onAccept and onDecline, which the caller
 * assigns.
 */
using UnityEngine;

public class FriendDescription : MonoBehaviour
{
	public UILabel nickName;
	public GameObject buttonUnfriend;
	public GameObject buttonAddToFriendList;
    public UITexture avatar;
    public UITexture rank;
    public UILabel rankName;
    public GameObject blitzButton;
	public GameObject blitzButtonNotAvailable;
    public GameObject duelButton;
    public GameObject buttonAcceptFriend;
    public GameObject buttonDeclineFriend;
    public GameObject buttonAddFriend;
    public UILabel requestStateLabel;


    //NEW callbacks
    public Callback onAccept;
    public Callback onDecline;

    public void SetupDescription(PreferencesResponse user)
    {
        requestStateLabel.text = string.Empty;
        // An isFriendly value of 0 also counts as a friend, even when accept is not 1.
        bool isFriend = user.accept == 1 || user.isFriendly == 0;
        // requested 2, isFriendly 3 or accept 2 each mean a reply is pending, and accept and
        // decline are shown.
        bool isWaitingResponse = user.requested == 2 || user.isFriendly == 3 || user.accept == 2;
        // isFriendly 1 marks the player as requester: no add button shows, and when no reply is
        // pending the label reads lbl_HaveFriendRequest. For example, accept 0, isFriendly 1 and
        // requested 0 give that case.
        bool isRequester = user.isFriendly == 1;

        nickName.text = user.Name;
		buttonUnfriend.SetActive(isFriend && true);
        avatar.mainTexture = AvatarsConfig.instance.GetAvatarByUID(user.avatarId).SpriteLoader;
        // A material is made only when none is set, and it carries the avatar texture so the
        // _TeamColor tint below has a target.
        if (avatar.material == null)
        {
            Material mat = new Material(avatar.shader);
            mat.mainTexture = avatar.mainTexture;
            avatar.material = mat;
        }
        // A colorHost of 0 falls back to the TEAM_2 colour.
        if (user.colorHost != 0)
        {
            avatar.material.SetColor("_TeamColor", TeamColorsConfig.Instance.GetTeamColorByUID(user.colorHost));
        } else avatar.material.SetColor("_TeamColor", (Color)TeamColorsConfig.Instance.GetTeamColor(Team.TEAM_2).color);

        // The rank number keys both text and texture, e.g. rank 3 loads rank.name_3 and
        // Ranks/rank_3.
        rankName.text = Localization.Get("rank.name_" + user.rank);
        rank.mainTexture = ResourcesHelper.LoadTexture("Ranks/rank_" + user.rank) as Texture2D;

        if (rank.material == null)
        {
            var mat = new Material(rank.shader);
            mat.mainTexture = rank.mainTexture;
            rank.material = mat;
        }
		
        blitzButton.SetActive(isFriend && user.blitz);
        blitzButtonNotAvailable.SetActive(isFriend && !user.blitz);
		duelButton.SetActive(isFriend);

        buttonAddFriend.SetActive(!isFriend && !isWaitingResponse && !isRequester);
        buttonAcceptFriend.SetActive(!isFriend && isWaitingResponse);
        buttonDeclineFriend.SetActive(!isFriend && isWaitingResponse);

        // A friend gets no request text and keeps the empty label set at the top.
        if (!isFriend && !isWaitingResponse && !isRequester)
        {
            requestStateLabel.text = Localization.Get("lbl_WantFriendRequest");
        }
        //request
        else if (!isFriend && !isWaitingResponse && isRequester)
        {
            requestStateLabel.text = Localization.Get("lbl_HaveFriendRequest");
        }
        //Wait response
        else if (!isFriend && isWaitingResponse)
        {
            requestStateLabel.text = Localization.Get("lbl_AcceptFriendRequest");
        }
    }

    void SM_AcceptFriend()
    {
        if (onAccept != null)
        {
            onAccept();
        }
    }

    void SM_DeclineFriend()
    {
        if (onDecline != null)
        {
            onDecline();
        }
    }
}
