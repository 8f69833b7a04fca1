/*
 * Keeps a UIPanel's clip width equal to the horizontal gap between two marker transforms, updating
 * it in any frame where either marker's local x differs from the last recorded value.
 */
using UnityEngine;



/// <summary>
/// Used to ensure an infinite scroll view always clips to it's size
/// </summary>
public class DraggablePanelFullWidth : MonoBehaviour
{
	public Transform leftElement;
	public Transform rightElement;
	
	UIPanel m_panel;
	float OriginalLeftX = 0.0f;
	float OriginalRightX = 0.0f;
		
	void Awake()
	{
		m_panel = gameObject.GetComponent<UIPanel>();		
		
		OriginalLeftX = leftElement.localPosition.x;
		OriginalRightX = rightElement.localPosition.x;
	}
	
	void Update()
	{
		if( m_panel != null )
		{
			if( OriginalLeftX != leftElement.localPosition.x || OriginalRightX != rightElement.localPosition.x )
			{
				Vector4 newClip = m_panel.clipRange;
				// Only the width changes: left at -200 and right at 300 give 500.
				newClip.z = rightElement.localPosition.x - leftElement.localPosition.x;
				OriginalLeftX = leftElement.localPosition.x;
				OriginalRightX = rightElement.localPosition.x;			
				m_panel.clipRange = newClip;
			}
			
		}		
	}	
}
