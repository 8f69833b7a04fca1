/*
 * Builds the credits list each time it is enabled: Clear destroys earlier blocks, then one text
 * block per CreditsConfig entry is made under the table, its title and text labels filled, and the
 * table repositioned.
 */
using System.Collections.Generic;
using UnityEngine;

public class CreditsForm : MonoBehaviour
{
	public GameObject textPrefab;
	public UITablePositioned panel;
	public GameObject logo;
	public int blocksInterval = 30;

	private BetterList<GameObject> _blocks = new BetterList<GameObject>();

	public void Clear()
	{
		for (int i = 0; i < _blocks.size; ++i)
		{
			_blocks[i].transform.parent = null;
			Destroy(_blocks[i]);
		}

		_blocks = new BetterList<GameObject>();
	}

	public void OnEnable()
	{
		Clear();
		
		foreach (var block in CreditsConfig.Instance.GetBlocks())
		{
			GameObject block1 = Instantiate(textPrefab) as GameObject;
			block1.transform.parent = panel.transform;

			UILabel title = block1.transform.Find("Title").gameObject.GetComponent<UILabel>();
            // Text containing Arabic gets ArabicDigits mode; other text gets Digits.
            title.rtlMode = ArabicProcessor.containsArabic(block.Title) ? NGUIText.RTLMode.ArabicDigits : NGUIText.RTLMode.Digits;
            title.text = block.Title;

			UILabel text = block1.transform.Find("TextAnchor/Text").gameObject.GetComponent<UILabel>();
            text.rtlMode = ArabicProcessor.containsArabic(block.Text) ? NGUIText.RTLMode.ArabicDigits : NGUIText.RTLMode.Digits;
			text.text = block.Text;

			_blocks.Add(block1);
		}
		panel.Reposition();
	}

}
