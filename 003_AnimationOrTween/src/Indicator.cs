/*
 * Runs a numeric badge: setting LablelValue updates its label, background color, visibility and an
 * optional repeating scale pulse, run as a coroutine tracked in m_warningCoroutine.
 */
using System.Collections;
using UnityEngine;

public class Indicator : MonoBehaviour
{
    public Color Color0;
    public Color Color1;
    
    public UILabel Label;
    public UISprite Background;

    public bool HideWhenNotPositiveValue;
    public int UpperValue;
    public bool TweenWarning;

    private int m_value;
    private Coroutine m_warningCoroutine;
    public int LablelValue
    {
        get { return m_value; }
        set
        {
            if (m_value != value)
            {
                m_value = value;
                // With UpperValue 99, a value of 150 shows "99+"; an UpperValue of 0 or less turns
                // the cap off.
                Label.text = (UpperValue > 0 && m_value >= UpperValue) ? UpperValue.ToString() + "+" : m_value.ToString();
            }
            // Color, visibility and the pulse are reapplied even when the value is unchanged, so
            // setting the same positive value again restarts the pulse.
            Background.color = (m_value <= 0) ? Color0 : Color1;
            
            if (HideWhenNotPositiveValue)
            {
                // Deactivating the object also stops any coroutine it is running.
                gameObject.SetActive(m_value > 0);
            }
            
            if (TweenWarning)
            {
                if (m_value > 0)
                {
                    if (m_warningCoroutine != null)
                        StopCoroutine(m_warningCoroutine);
                    m_warningCoroutine = StartCoroutine(SC_WarningFromNewMessages());
                }
                else if (m_warningCoroutine != null)
                {
                    StopCoroutine(m_warningCoroutine);
                    m_warningCoroutine = null;
                }
            }
        }
    }

    public void OnEnable()
    {            
        if (HideWhenNotPositiveValue)
        {
            gameObject.SetActive(m_value > 0);
        }
    }

    IEnumerator SC_WarningFromNewMessages()
    {
        while (true)
        {
            // Each cycle scales up to 1.5 over 0.2 s and back to 1 over 0.2 s, then waits 3 s; the
            // pulse is skipped while no active UILabel is found.
            if (gameObject.GetComponentInChildren<UILabel>() != null)
            {
                TweenScale.Begin(gameObject, 0.2f, new Vector3(1.5f, 1.5f, 1.5f));
                yield return new WaitForSeconds(0.2f);
                TweenScale.Begin(gameObject, 0.2f, new Vector3(1f, 1f, 1f));
            }
            yield return new WaitForSeconds(3f);
        }
    }
}
