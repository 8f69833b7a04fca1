/*
 * Builds a copy of a SkinnedMeshRenderer's original mesh that keeps only the enabled submeshes and
 * merges those sharing a material into one submesh per material. Init stores the original mesh,
 * and Rebuild always starts again from that mesh. OnEnable triggers a rebuild, and OnDisable puts
 * the original back and destroys the copy. While the grid is loading or a replay is active,
 * Rebuild only raises needRebuild and returns. Hide and Show change nothing directly: they send a
 * SubmeshChangeCommand through GameController.
 */
using UnityEngine;
using System.Collections.Generic;

[ExecuteInEditMode]
public class SubMeshController : MonoBehaviour
{
  public List<SubMesh> submeshes = new List<SubMesh>(0);
  [HideInInspector]
  public bool needRebuild = false;
  [SerializeField]
  Mesh _sharedMesh;
  Mesh _builtMesh;

  /// <summary>
  /// Play mode uses the deferred Destroy, while edit mode (the class runs there too) needs
  /// DestroyImmediate.
  /// </summary>
  void _destroyBuiltMesh()
  {
    if (_builtMesh == null)
      return;
    if (Application.isPlaying)
      Destroy(_builtMesh);
    else
      DestroyImmediate(_builtMesh);
    _builtMesh = null;
  }

  /// <summary>
  /// This must run while the renderer still holds its untouched mesh, because after a Rebuild the
  /// renderer holds the built copy instead.
  /// </summary>
  public void Init()
  {
    SkinnedMeshRenderer smr = GetComponent<SkinnedMeshRenderer>();
    _sharedMesh = smr.sharedMesh;
  }

  public void AddSubmesh(string name, int materialId, Material material)
  {
    submeshes.Add(new SubMesh(this, name, materialId, material));
  }

  int _getSubmeshEnabledCount()
  {
    int num = 0;
    for (int i = 0; i < submeshes.Count; i++)
    {
      if (submeshes[i].Enabled)
        num++;
    }
    return num;
  }

  /// <summary>
  /// Returns the first submesh with a matching name, or null when there is none.
  /// </summary>
  public SubMesh GetSubMesh(string name)
  {
    for (int i = 0; i < submeshes.Count; i++)
    {
      if (submeshes[i].name == name)
        return submeshes[i];
    }

    return null;
  }

  void OnEnable()
  {
    Rebuild();
  }

  void OnDisable()
  {
    // The original is restored before the copy is destroyed, so the renderer never points at a
    // destroyed mesh.
    GetComponent<SkinnedMeshRenderer>().sharedMesh = _sharedMesh;
    _destroyBuiltMesh();
  }

  /// <summary>
  /// These are shared by all instances: the number of rebuilds that got past the deferral checks,
  /// and the total seconds they took.
  /// </summary>
  public static int rcount = 0;
  public static float rfloat = 0f;

  public event Callback OnRebuild;

  public void Rebuild()
  {
    if (GridManager.Instance != null && GridManager.Instance.Grid != null && GridManager.Instance.Grid.IsLoading)
    {
      needRebuild = true;
      return;
    }

    if (GameController.Instance != null)
    {
      if (GameController.Instance.IsReplaying() || GameController.Instance.SkipReplay)
      {
        needRebuild = true;
        return;
      }
    }

    needRebuild = false;

    float t1 = Time.realtimeSinceStartup;


    SkinnedMeshRenderer smr = GetComponent<SkinnedMeshRenderer>();
    if (smr != null && _sharedMesh != null)
    {


      int i = 0;
      int j = 0;
      SubMesh subMesh;

      // Distinct materials of the enabled submeshes, in first-seen order. Example: A(m1), B(m2),
      // C(m1) gives [m1, m2], so A and C become output submesh 0 and B becomes output submesh 1.
      List<Material> materialsList = new List<Material>();

      i = 0;
      j = submeshes.Count;
      for (; i < j; i++)
      {
        subMesh = submeshes[i];
        if (subMesh.Enabled)
        {
          if (!materialsList.Contains(subMesh.material))
            materialsList.Add(subMesh.material);
        }
      }

      // Working on a copy leaves _sharedMesh unchanged for later rebuilds.
      Mesh mesh = (Mesh)Instantiate(_sharedMesh);

      int[] trianglesTotalCount = new int[materialsList.Count];

      i = 0;
      j = trianglesTotalCount.Length;
      for (; i < j; i++)
      {
        trianglesTotalCount[i] = 0;
      }

      i = 0;
      j = submeshes.Count;
      for (; i < j; i++)
      {
        subMesh = submeshes[i];
        if (subMesh.Enabled)
        {
          // The position of an entry in submeshes is used as its submesh index in the mesh, so the
          // list order must match the mesh.
          trianglesTotalCount[materialsList.IndexOf(subMesh.material)] += mesh.GetTriangles(i).Length;
        }
      }

      int k;
      int subMeshCount = submeshes.Count;
      i = 0;
      j = trianglesTotalCount.Length;
      for (; i < j; i++)
      {
        int[] indices = new int[trianglesTotalCount[i]];
        int index = 0;

        for (k = 0; k < subMeshCount; k++)
        {
          subMesh = submeshes[k];
          if (subMesh.Enabled && subMesh.material == materialsList[i])
          {
            mesh.GetTriangles(k).CopyTo(indices, index);
            index += mesh.GetTriangles(k).Length;
          }
        }

        // Overwriting submesh i cannot lose source data still to be read. Materials are listed in
        // first-seen order, so every submesh of material i or of a later material sits at index i
        // or above.
        mesh.SetTriangles(indices, i);
      }

      mesh.subMeshCount = materialsList.Count;
      smr.sharedMesh = mesh;
      // Any earlier built copy is destroyed before the new one takes its place.
      _destroyBuiltMesh();
      _builtMesh = mesh;
      smr.sharedMaterials = materialsList.ToArray();

      mesh.Optimize();
    }

    // This event fires even when the renderer or the original mesh is missing, but not when the
    // rebuild was deferred.
    if (OnRebuild != null)
      OnRebuild();

    rcount++;
    rfloat += Time.realtimeSinceStartup - t1;
  }

  /// <summary>
  /// A command is sent only when the submesh is currently enabled. The flag goes into the command's
  /// enableShadow field.
  /// </summary>
  public void HideSubMesh(string name, bool hideNeighbours)
  {
    SubMesh subMesh = GetSubMesh(name);

    if (subMesh != null)
    {
      if (subMesh.Enabled)
      {
        SubmeshChangeCommand command = new SubmeshChangeCommand();

        command.submesh = subMesh;
        command.enableShadow = hideNeighbours;
        command.op = SubmeshChangeCommand.SubmeshOperation.HIDE;

        GameController.Instance.PerformCommand(command);
      }
    }
    else
    {
      DebugUtils.LogError("Hide Submesh:: Could not find submesh with name: " + name);
    }
  }

  /// <summary>
  /// Mirrors HideSubMesh: a command is sent only when the submesh is currently disabled.
  /// </summary>
  public void ShowSubMesh(string name, bool showNeighbours)
  {
    SubMesh subMesh = GetSubMesh(name);

    if (subMesh != null)
    {
      if (!subMesh.Enabled)
      {
        SubmeshChangeCommand command = new SubmeshChangeCommand();

        command.submesh = subMesh;
        command.enableShadow = showNeighbours;
        command.op = SubmeshChangeCommand.SubmeshOperation.SHOW;

        GameController.Instance.PerformCommand(command);
      }
    }
    else
    {
      DebugUtils.LogError("Show Submesh:: Could not find submesh with name: " + name);
    }
  }
}
