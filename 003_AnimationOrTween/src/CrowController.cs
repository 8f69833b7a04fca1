/*
 * Computes a lowercase hex MD5 digest of a string's UTF-8 bytes, and drives a crow's Animator from
 * clicks and a timer. The crow code sets the Click and Pecking bools, and Update clears each one
 * once the Animator reaches a matching state, so each bool starts its transition only once.
 */
using UnityEngine;
[NotRenamed]
[NotConverted]
public static class MD5Wrapper  
{
    [NotRenamed]
	public static string ComputeMD5(string str)
	{
		System.Text.UTF8Encoding ue = new System.Text.UTF8Encoding();
		byte[] bytes = ue.GetBytes(str);
		
		// hash bytes
		System.Security.Cryptography.MD5CryptoServiceProvider md5 =
			new System.Security.Cryptography.MD5CryptoServiceProvider();
		byte[] hashBytes = md5.ComputeHash(bytes);
		
		// Convert the hash bytes to a string (base 16)
		string hashString = string.Empty;

		for (int i = 0; i < hashBytes.Length; i++)
		{
			// Each byte becomes two hex digits: 10 gives "a", padded to "0a". Sixteen bytes make
			// 32 characters.
			hashString += System.Convert.ToString(hashBytes[i], 16).PadLeft(2, '0');
		}
		
		return hashString.PadLeft(32, '0');
	}
}
public class CrowController : MonoBehaviour {

    public Animator animator;

    bool pecking = false;
    public void OnEnable()
    {
        // Delays are drawn once per enable. The first peck comes after 10–14 seconds and then
        // every 15–19 seconds, because integer Random.Range excludes its maximum.
        InvokeRepeating("PlayPecking", Random.Range(10, 15), Random.Range(15, 20));
    }

    public void OnDisable()
    {
        CancelInvoke("PlayPecking");
    }

    public void OnClick()
    {
        animator.SetBool("Click", true);
        animator.SetFloat("Random", Random.Range(0f, 1f));
    }

    public void PlayPecking()
    {
        animator.SetBool("Pecking", true);

    }

    public void Update()
    {
        if (animator.GetCurrentAnimatorStateInfo(0).IsName("Craw_fly")
            || animator.GetCurrentAnimatorStateInfo(0).IsName("Craw_scream"))
        {
            animator.SetBool("Click", false);
        }

        if (animator.GetCurrentAnimatorStateInfo(0).IsName("Craw_pecking"))
        {
            animator.SetBool("Pecking", false);
        }

    }
}
