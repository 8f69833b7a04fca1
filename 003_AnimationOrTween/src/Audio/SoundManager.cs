using UnityEngine;

namespace Audio
{
	/// <summary>
	/// Plays sound effects: each sound gets its own GameObject with an AudioSource, destroyed when the
	/// clip ends (a looped sound lives until its object is destroyed, or for the given seconds). Follows
	/// the sound mute option from GameSettings: while muted nothing is played and null is returned.
	/// </summary>
	public class SoundManager
	{
		protected bool _IsMuted;

		protected SoundManager()
		{
			Messenger.AddListener<GameSettings.Options, object>("OnOptionChanged", OnOptionChanged);
			_IsMuted = GameSettings.instance.GetBoolOption(GameSettings.Options.SOUND_MUTE);
		}

		public static readonly SoundManager instance = new SoundManager();

		void OnOptionChanged(GameSettings.Options option, object data)
		{
			if (option == GameSettings.Options.SOUND_MUTE)
				_IsMuted = (bool)data;
		}

		/// <summary>First touch of the singleton during loading (IntroController's cache steps).</summary>
		public void Init()
		{
		}

		public GameObject PlaySound(Sound sound)
		{
			return Play(sound, 0f);
		}

		public GameObject PlaySound(string name)
		{
			return Play(ResourceManager.Instance.LoadSound(name), 0f);
		}

		public GameObject Play(Sound sound)
		{
			return Play(sound, 0f);
		}

		public GameObject Play(Sound sound, float lifetime)
		{
			if (_IsMuted || sound == null || !sound.IsValid)
				return null;
			GameObject soundObject = new GameObject("Sound");
			AudioSource source = soundObject.AddComponent<AudioSource>();
			soundObject.AddComponent<AudioComponent>().BaseVolume = sound.Volume;
			source.playOnAwake = false;
			source.clip = sound.Resource;
			source.volume = sound.Volume;
			source.loop = sound.isLooped;
			source.Play();
			if (lifetime > 0f)
				Object.Destroy(soundObject, lifetime);
			else if (!sound.isLooped)
				Object.Destroy(soundObject, sound.Resource.length);
			return soundObject;
		}
	}
}
