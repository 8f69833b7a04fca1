/*
 * Loads audio clips through ResourcesHelper and wraps each one in a Sound, using one shared static
 * instance.
 */
using Audio;

using UnityEngine;

public class ResourceManager
{
   public static readonly ResourceManager Instance = new ResourceManager(); 

   public Sound LoadSound(string path)
   {
      return new Sound(ResourcesHelper.Load(path, typeof(AudioClip)) as AudioClip);
   }
}
