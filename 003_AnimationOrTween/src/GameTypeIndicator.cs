/*
 * Toggles four objects in two exclusive pairs: a true first flag shows quick rather than standard,
 * and the second picks ranked over casual.
 */
using UnityEngine;

public class GameTypeIndicator : MonoBehaviour
{
	public GameObject quick;
    public GameObject standard;
    public GameObject casual;
    public GameObject ranked;

    public void Configure(bool standard, bool ranked)
    {
        this.quick.SetActive(standard);
        this.standard.SetActive(!standard);
        this.ranked.SetActive(ranked);
        this.casual.SetActive(!ranked);
    }
}
