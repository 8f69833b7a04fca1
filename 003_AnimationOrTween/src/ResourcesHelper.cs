/*
 * Central loader for game assets. While the game is playing, a typed lookup asks BundleManager
 * first and falls back to Resources.Load when the bundle returns null. Outside play mode it goes
 * straight to Resources. Team prefab paths starting with "TeamUnit/" are rewritten to a team
 * folder and loaded through LoadFromPath. UITexture extension methods load or release a widget's
 * texture, and the alias methods route to them.
 */
using System.Collections;
using System.Collections.Generic;

using UnityEngine;

public static class ResourcesHelper
{
   private static Dictionary<string, object> cachedTeamJson = new Dictionary<string, object>();

   public static GameObject Load(Team team, string path)
   {
      // Replaces the "TeamUnit/" prefix with "Teams/<team folder>/", taking the folder name from
      // TeamHelper; any other path is loaded unchanged.
      if (path.StartsWith("TeamUnit/"))
      {
         path = path.Replace("TeamUnit/", "Teams/" + TeamHelper.GetFolderName(team) + "/");
      }
      return LoadFromPath(path);
   }

   public static GameObject Load(int _team, string path)
   {
      if (path.StartsWith("TeamUnit/"))
      {
         path = path.Replace("TeamUnit/", "Teams/" + TeamHelper.GetFolderName(_team) + "/");
      }
      return LoadFromPath(path);
   }

   /// <summary>
   /// Logs a path that did not load and returns null for it. For a loaded prefab carrying a
   /// BaseUnit, it records the resolved path on that component.
   /// </summary>
   private static GameObject LoadFromPath(string path)
   {
      GameObject obj = Load(path, typeof(GameObject)) as GameObject;
      if (obj == null)
      {
         DebugUtils.LogError("Could not load: '" + path + "'");
      }

      if (obj != null)
      {
         var unit = obj.GetComponent<BaseUnit>();

         if (unit != null)
         {
            unit.path = path;
         }
      }

      return obj;
   }

   /// <summary>
   /// Sets the path on the new instance as well, so the clone carries the same resolved path as the
   /// prefab.
   /// </summary>
   public static GameObject LoadInst(string path)
   {
      GameObject obj = LoadFromPath(path);

      GameObject inst = GameObject.Instantiate(obj) as GameObject;

      BaseUnit unit = inst.GetComponent<BaseUnit>();
      if (unit != null)
      {
         unit.path = path;
      }

      return inst;
   }

   /// <summary>
   /// Reads a JSON array from the "Cache/" text asset and converts it into a list of T. A missing
   /// or empty asset, or an array with no records, is logged and yields an empty list rather than
   /// null.
   /// </summary>
   public static List<T> LoadCachedModel<T>(string jsonName) where T : JsonInterface, new()
   {
      var textAsset = Load("Cache/" + jsonName, typeof(TextAsset)) as TextAsset;

      List<T> mapInSimplified = new List<T>();

      if (textAsset != null && !string.IsNullOrEmpty(textAsset.text))
      {
         ArrayList records = MiniJsonExtensions.arrayListFromJson(textAsset.text);
         mapInSimplified = MiniJsonExtensions.toList<T>(records);
         if (mapInSimplified.Count == 0)
         {
            DebugUtils.LogError(jsonName + " is empty!");
         }
         else
         {
            DebugUtils.Log(jsonName + " has been successfully loaded!");
         }
      }
      else
      {
         DebugUtils.LogError("You must rebuild cache!");
      }

      return mapInSimplified;
   }

   public static Object Load(string path)
   {
      // Only this untyped overload swaps the "#MOBILE_OR_PC#" placeholder for "MOBILE" or "PC";
      // the typed overload below passes paths through unchanged.
      string replaceString = path.Replace("#MOBILE_OR_PC#", Platform.mobile() ? "MOBILE" : "PC");
      return Application.isPlaying ? BundleManager.Instance.GetResource(replaceString) ?? Resources.Load(replaceString) : Resources.Load(replaceString);
   }
   
   public static Object Load(string path, System.Type systemTypeInstance)
   {
      return Application.isPlaying ? BundleManager.Instance.GetResource(path, systemTypeInstance) ?? Resources.Load(path, systemTypeInstance) : Resources.Load(path, systemTypeInstance);
   }

   public static void Unload(Object assetToUnload)
   {
      Resources.UnloadAsset(assetToUnload);
   }

   public static AsyncOperation UnloadUnused()
   {
      return Resources.UnloadUnusedAssets();
   }

   /// <summary>
   /// A null widget is skipped; a path that does not resolve to a Texture2D leaves mainTexture
   /// null.
   /// </summary>
   public static void LoadTextureContent(this UITexture texture, string path)
   {
      if (texture != null)
      {
         texture.mainTexture = Load(path, typeof(Texture2D)) as Texture2D;
      }
   }

   public static void UnloadTextureContent(this UITexture texture)
   {
      // Releases the texture asset and clears the slot, so a second call does nothing.
      if (texture != null && texture.mainTexture != null)
      {
         Unload(texture.mainTexture);
         texture.mainTexture = null;
      }
   }
   // ---- The names other parts of the game use for the loaders above ----

   public static Object LoadTexture(string path) { return Load(path, typeof(Texture2D)); }
   /// <summary>
   /// Each alias below loads synchronously through LoadTextureContent, whatever its name says.
   /// </summary>
   public static Object GetAtlasTexture(string path) { return Load(path, typeof(Texture2D)); }

   /// <summary>Shows the texture at path in the widget (loaded at once; there is no download here).</summary>
   public static void LoadTexture(UITexture texture, string path) { texture.LoadTextureContent(path); }
   public static void LoadSingleTexture(UITexture texture, string path) { texture.LoadTextureContent(path); }
   public static void AssignTexture(UITexture texture, string path) { texture.LoadTextureContent(path); }
   public static void AsignUITextureResFromLocalFolder(UITexture texture, string path) { texture.LoadTextureContent(path); }
   public static void LoadTextureAsuncAndAddToTransfrom(UITexture texture, string path) { texture.LoadTextureContent(path); }
   public static void LoadImageAtURL(UITexture texture, string path) { texture.LoadTextureContent(path); }
   public static void UnloadTexture(UITexture texture) { texture.UnloadTextureContent(); }
   public static void ClearTextureSlot(UITexture texture) { texture.UnloadTextureContent(); }

   /// <summary>Loads are synchronous here, so there is never a pending load to cancel.</summary>
   public static void CancelTextureAsync(UITexture texture) { }

   /// <summary>
   /// Null textures are ignored before reaching Resources.UnloadAsset.
   /// </summary>
   public static void UnloadTexture(Texture texture)
   {
      if (texture != null)
      {
         Unload(texture);
      }
   }
}
