/*
 * Records which PopupType its GameObject's popup is; an unassigned field reads as Unknown (0).
 */
using UnityEngine;

public class PopupIdentifier : MonoBehaviour
{
	public enum PopupType {
		Unknown = 0,
		BlitzSearchOpponent = 1,
		UserInfo = 2,
		TeacherChallenges = 3,
        ChallengeHasBeenMade = 4,
        Crash = 5,
        ErrorCommunication = 6
	}
    
    public PopupType popupType;
}
