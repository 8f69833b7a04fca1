/*
 * Shows a localized message in the description label, with the given nickname inserted into its
 * format placeholder.
 */
using UnityEngine;
using System;

using Random = UnityEngine.Random;

public class JoinAccounts : MonoBehaviour
{
	public UILabel labelDescription;

	public void setDescription (string nickname)
	{
		labelDescription.text = string.Format (Localization.Localize ("const_NicknameAlreadyAssociated"), nickname);
	}
}
