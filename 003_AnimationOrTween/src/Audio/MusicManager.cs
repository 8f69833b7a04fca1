using UnityEngine;
using System;

namespace Audio
{
	/// <summary>
	/// Plays one looping music track at a time on its own GameObject and follows the mute option
	/// from GameSettings.
	/// </summary>
	public class MusicManager
	{
		protected GameObject _MusicObject;

		protected bool _IsMuted = false;
		/// <summary>
		/// Initialised from GameSettings when the static instance is created, so settings must be
		/// available before first access.
		/// </summary>
		protected float _Volume = GameSettings.instance.MUSIC_VOLUME;

		// Singleton Implementation
		protected MusicManager() 
		{
			Messenger.AddListener<GameSettings.Options, object>("OnOptionChanged", OnOptionChanged);
			this.IsMuted = GameSettings.instance.GetBoolOption(GameSettings.Options.MUSIC_MUTE);
		}
		
        public static readonly MusicManager Instance = new MusicManager();
		
		// Reset() is called when a game object is destroyed
		protected void Reset(AudioComponent c, AudioComponentEvent e)
		{
			if (e == AudioComponentEvent.Destroy)
			{
				// Unhooks the listener when the music object is destroyed so the component no
				// longer calls back into this manager.
				c.Listner -= Reset;
			}
		}

        void OnOptionChanged(GameSettings.Options option, object data)
        {
            if (option == GameSettings.Options.MUSIC_MUTE)
            {
                IsMuted = (bool)data;
            }
        }
		
		// Play() : Playes a sound by name
		public bool Play(string name) 
		{
			Sound sound = ResourceManager.Instance.LoadSound(name);
			return Play(sound);
		}

		// Play() : Playes a sound by reference
		public bool Play(Sound sound) 
		{
			if (sound == null)
			{
				return false;
			}
			
			// Reset music object
			Reset();
			
			// Create new game object
			_MusicObject = new GameObject("Music");
			_MusicObject.transform.position = Vector3.zero;
			_MusicObject.AddComponent<AudioSource>();
			
			// Initialize audio component
			AudioComponent ac = _MusicObject.AddComponent<AudioComponent>();
			
			// Configure audio component
			ac.Listner += new AudioComponentListener(Reset);
			// Stored so a later Volume change can recompute the output as master volume times this
			// per-sound volume.
			ac.BaseVolume = sound.Volume;
			
			// Setup audio
			_MusicObject.audio.playOnAwake = false;
			_MusicObject.audio.clip = sound.Resource;
			// E.g. master 0.5 with a sound volume of 0.8 plays at 0.4.
			_MusicObject.audio.volume = _Volume * sound.Volume;
			_MusicObject.audio.loop = true;
			_MusicObject.audio.Play();
			// Mute is applied after Play, using the flag that OnOptionChanged keeps current.
			_MusicObject.audio.mute = _IsMuted;
			
			// return object
			return true;
		}
		
		// Reset() : Stops and resets music player
		public bool Reset() 
		{
			if (_MusicObject == null)
			{
				return false;
			}
			
			
			if (_MusicObject.audio != null)
			{
				// Stop sound if playing
				if (_MusicObject.audio.isPlaying)
				{
					_MusicObject.audio.Stop();
				}
			}
			
			// Destroy game object
			GameObject.Destroy(_MusicObject);
			
			// Null reference
			_MusicObject = null;
			
			// Done
			return true;
		}

	    public bool IsPlaying { get { return _MusicObject != null && _MusicObject.audio.isPlaying; } }

		// IsMuted
		public bool IsMuted 
		{
			get { return _IsMuted; }
			set 
			{
				_IsMuted = value; 
				
				// When nothing plays, only the flag is stored and the next Play applies it.
				if (IsPlaying)
				{
					this._MusicObject.audio.mute = value;
				}
			}
		}
		
		// Volume
		public float Volume 
		{
			get { return _Volume; }
			set
			{
				// Clamped to 0..1; e.g. 1.3 becomes 1 and -0.2 becomes 0.
				_Volume = Math.Max(Math.Min(1.0f, value), 0.0f);
			
				if (IsPlaying)
				{
					AudioComponent ac = _MusicObject.GetComponent<AudioComponent>();
					
					if (ac != null)
					{
						this._MusicObject.audio.volume = _Volume * ac.BaseVolume;
					}
					else 
					{
						// Without an AudioComponent there is no base volume, so the master volume
						// is used alone.
						this._MusicObject.audio.volume = this._Volume;
					}	
				}
			}
		}

	    public AudioClip GetCurrentSong()
	    {
	        if (_MusicObject != null)
	            return _MusicObject.audio.clip;
	        else
	            return null;
	    }


    }
}
