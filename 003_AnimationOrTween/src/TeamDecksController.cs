/*
 * Plays the textureNames images as a slideshow. Every 3 seconds it loads the next image into the
 * hidden widget, fades that widget in and the visible one out over 0.5 seconds, then swaps the two
 * widget references.
 */
using UnityEngine;

public class TeamDecksController : MonoBehaviour
{
  public string[] textureNames;

  public UITexture textureCurrent;
  public UITexture textureNew;

  Texture2D _currentTextureReference;

	int _currentId = 0;
	/// <summary>
	/// Reading this advances _currentId and wraps at the end. With three names it yields 1, 2, 0, 1
	/// and so on.
	/// </summary>
	int _nextId {
		get{
			++_currentId;
			if( _currentId >= textureNames.Length )
				_currentId = 0;
			return _currentId;
		}
	}

	void Awake () {
	
		_currentTextureReference = ResourcesHelper.Load("TeamDecks/"+textureNames[_currentId], typeof(Texture2D)) as Texture2D;
		textureCurrent.mainTexture = _currentTextureReference;

		InvokeRepeating("IM_ChangeTexture", 3.0f, 3.0f);
	}

	void IM_ChangeTexture(){
		_currentTextureReference = ResourcesHelper.Load("TeamDecks/"+textureNames[_nextId], typeof(Texture2D)) as Texture2D;
		textureNew.mainTexture = _currentTextureReference;

		TweenAlpha.Do(textureCurrent.gameObject, 0.5f, 0.0f);
		TweenAlpha.Do(textureNew.gameObject, 0.5f, 1.0f);

		UITexture tmp = textureCurrent;
		textureCurrent = textureNew;
		textureNew = tmp;
	}

  void OnDestroy()
  {
    ResourcesHelper.UnloadUnused();
  }
}
