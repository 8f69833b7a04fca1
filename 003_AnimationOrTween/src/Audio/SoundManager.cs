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

		public static SoundManager Instance
		{
			get { return instance; }
		}

		/// <summary>The group that interface sounds are played through (SlidingPopup).</summary>
		public static SoundManager defaultGroup
		{
			get { return instance; }
		}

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

		/// <summary>Plays the sound; a positive lifetime destroys it after that many seconds.</summary>
		public GameObject PlaySound(Sound sound, float lifetime)
		{
			return Play(sound, lifetime);
		}

		public GameObject PlaySound(string name)
		{
			return Play(ResourceManager.Instance.LoadSound(name), 0f);
		}

		public GameObject Play(string name)
		{
			return PlaySound(name);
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

		public GameObject playSound(Sound sound) { return Play(sound); }
		public GameObject cls_play(Sound sound) { return Play(sound); }
		public GameObject PlaySoundClip(Sound sound) { return Play(sound); }
		public GameObject PlaySoundFX(Sound sound) { return Play(sound); }
		public GameObject PlayGUISound(Sound sound) { return Play(sound); }
		public GameObject PlayGUI(Sound sound) { return Play(sound); }
		public GameObject PlayUI(Sound sound) { return Play(sound); }
		public GameObject RequestPlaySound(Sound sound) { return Play(sound); }
	}
}
