using System;
using UnityEngine;

namespace Audio
{
	public class Sound 
	{
		// protected variables
		protected AudioClip	_Resource;
		protected bool		_IsLocal;
		protected float		_Volume;
		protected bool		_IsBGM;
		protected bool		_IsLooped;
		
		// Sound() : default constructor
		public Sound()
		{
			_Volume = 1.0f;
			_IsBGM = false;
			// Reset sets the same defaults already assigned above, so both constructors start from
			// a blank sound.
			Reset();
		}
		
		// Sound() : constructor
		public Sound(AudioClip audioClip)
		{
			_Volume = 1.0f;
			_IsBGM = false;
			Reset();

			_Resource = audioClip;
		}
		
		// Clone() : Clones current sound
		public Sound Clone()
		{
			Sound clone = new Sound();
			clone.Assign(this);
			
			return clone;
		}
		
		// Assign() : Assigns all properties of object to reference
		public Sound Assign(Sound sound)
		{
			if (sound == null)
			{
				Reset();
				return this;
			}
			
			_Resource	= sound._Resource;
			_Volume		= sound._Volume;
			_IsLocal	= sound._IsLocal;
			_IsBGM 		= sound._IsBGM;
			_IsLooped	= sound._IsLooped;
			return this;
		}
		
		// Reset() : Resets current sound
		public void Reset()
		{
			_Resource = null;
			_Volume = 1.0f;
			_IsLocal = false;
			_IsBGM = false;
			_IsLooped = false;
		}
		
		// Resource
		public AudioClip Resource
		{
			get { return _Resource; }
		}

		// IsLocal
		public bool IsLocal
		{
			get { return _IsLocal; }
			set { _IsLocal = value; }
		}
		
		// IsValid
		public bool IsValid
		{
			get { return (_Resource != null); }
		}
		
		// Volume
		public float Volume
		{
			get { return _Volume; }
			// Clamped to 0..1, while Assign copies the volume field directly without clamping.
			set { _Volume = Mathf.Clamp01(value); }
		}
		
		// IsBackgroundMusic
		public bool IsMusic
		{
			get { return _IsBGM; }
			set { _IsBGM = value; }
		}
		
		// IsLooped : the sound repeats until its object is destroyed
		public bool isLooped
		{
			get { return _IsLooped; }
			set { _IsLooped = value; }
		}

		public bool loop
		{
			get { return _IsLooped; }
			set { _IsLooped = value; }
		}

		// Operator - Convert object to audio clip	
		public static AudioClip operator ~ (Sound sound)
		{
			if (sound == null)
			{
				return null;
			}
			
			return sound._Resource;
		}
	}
}
