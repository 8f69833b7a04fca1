using System.Collections;
using UnityEngine;

/// <summary>
/// Announcement that pops a card image in, holds it for stayDuration, fades everything out, then
/// runs Finished and destroys itself.
/// </summary>
public class CardSwappedController : MonoBehaviour {
	public UITexture cardTexture;
	public UILabel label;
	public UILabel title;

	public bool useTeamColor;

	public float stayDuration = 0.8f;

	private bool useSpecialInfo;
	public Callback Finished;
	private string pathTexture;
	private string descriptionKey;
	
	public string PathTexture {
		get {
			return pathTexture;
		}
		set {
			pathTexture = value;
		}
	}

	public string DescriptionKey {
		get {
			return descriptionKey;
		}
		set {
			descriptionKey = value;
		}
	}

	public bool UseSpecialInfo {
		get {
			return useSpecialInfo;
		}
		set {
			useSpecialInfo = value;
		}
	}

	// Use this for initialization
	void Start () {
		transform.position = Vector3.zero;

		// Without special info the image is the current team's large logo; with it, PathTexture
		// and DescriptionKey must be set before Start runs.
		if (!UseSpecialInfo) {
			TeamConfig teamConfig = TeamsConfig.Instance.GetTeamByUID(TeamHelper.GetTeamId(GameController.Instance.CurrentTeam));

			cardTexture.material.mainTexture = ResourcesHelper.Load(teamConfig.LargeIcon, typeof(Texture)) as Texture;
		}
		else {
			label.GetComponent<UILocalize>().key = DescriptionKey;

			// A UITexture with no material gets its own, so the image and the _TeamColor tint below
			// have a material to write to.
			if (cardTexture.material == null) {
				Material m = new Material(cardTexture.shader);
				m.mainTexture = cardTexture.mainTexture;
				cardTexture.material = m;
			}

			cardTexture.material.mainTexture = ResourcesHelper.Load(PathTexture, typeof(Texture)) as Texture;

			cardTexture.material.SetColor("_TeamColor", TeamHelper.GetTeamColor(GameController.Instance.CurrentTeam));
		}

		// Proceso el scaling de salida
		Vector3 originalScale = cardTexture.transform.localScale;
		// Starts near zero so the 0.25 s easeOutExpo tween grows it back to its inspector scale;
		// reaching it calls SM_OnFadedIn.
		cardTexture.transform.localScale = new Vector3(0.01f, 0.01f, 0.01f);
		
		Hashtable hash = new Hashtable();
		hash.Add("scale", originalScale);
		hash.Add("easetype", iTween.EaseType.easeOutExpo);
		hash.Add("time", 0.25f);
		hash.Add("oncomplete", "SM_OnFadedIn");
		hash.Add("oncompletetarget", gameObject);
		
		iTween.ScaleTo(cardTexture.gameObject, hash);
		
		// Termino de procesar el scaling de salida

		// Proceso el fade de la descripcion
		Color odlColor, oldColor2;
		odlColor = label.color;
		// The label starts fully transparent and tweens back to its original colour over 0.2 s.
		oldColor2 = odlColor;
		odlColor.a = 0f;	
		label.color = odlColor;

		TweenColor.Begin(label.gameObject, 0.2f, oldColor2);
		
		// Termino de procesar el fade de la descripcion
	}
	
	void SM_OnFadedIn() {
		StartCoroutine(WaitSendOut());
	}
	
	IEnumerator WaitSendOut() {
		// Si tengo algo de stayDuration voy a esperar ese tiempo loco
		if (stayDuration > 0f)
			yield return new WaitForSeconds(stayDuration);

		// Proceso el fadeout de la descripcion
		Color odlColor;
		odlColor = label.color;
		odlColor.a = 0f;	
		
		// Label, title and card all fade out over the same 0.2 s, but only the card tween reports
		// back, so SM_OnFadedOut and the destroy follow from it.
		TweenColor.Begin(label.gameObject, 0.2f, odlColor);
		
		// Termino de procesar el fadeout de la descripcion

		// Proceso el fadeout del titulo
		if(title!=null)
		{
		odlColor = title.color;
		odlColor.a = 0f;	
		
		TweenColor.Begin(title.gameObject, 0.2f, odlColor);
		}
		// Termino de procesar el fadeout del titulo

		// Proceso el fadeout de la figura (Mira al final del metodo los callbacks)
		odlColor = cardTexture.color;
		odlColor.a = 0f;
		
		TweenColor newTween = TweenColor.Begin(cardTexture.gameObject, 0.2f, odlColor);
		newTween.method = UITweener.Method.EaseOut;
		newTween.eventReceiver = gameObject;
		newTween.callWhenFinished = "SM_OnFadedOut";
		newTween.Play(true);
		// Termino de procesar el fadeout de la figura
	}

	void LateUpdate() {
		// Skipping a replay tears the announcement down at once, still running Finished, whatever
		// stage the tweens are in.
		if (GameController.Instance.SkipReplay) {
			SelfDestroy();
		}
	}
	
	void SM_OnFadedOut() {
		SelfDestroy(); 
	}
	
	/// <summary>
	/// Clears the queued data before Finished runs, so any handler that reads these properties sees
	/// them reset.
	/// </summary>
	public void SelfDestroy() {
		DestroyDataInQueueItem();

		if (Finished != null) {
			Finished();
			}
		Destroy(gameObject);
	}

	void DestroyDataInQueueItem()
	{
			UseSpecialInfo = false;
			PathTexture = string.Empty;
			DescriptionKey = string.Empty;
	}
}
