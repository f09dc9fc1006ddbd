/*
 * Asset that ties a scene index to a SubstanceLibrary asset, which is loaded by name from
 * Resources whenever its materials are requested.
 */
using UnityEngine;

namespace DRATAVIO.ECDS2017.Gameplay.MaterialTools
{
  [CreateAssetMenu(menuName = "DRATAVIO/ECDS 2017/Substance/Library proxy")]
  public class SubstanceLibraryProxy : ScriptableObject
  {
    public int sceneIdx;
    public string substanceLibraryName;

    public ProceduralMaterial[] substancesToLoad()
    {
      // The library asset is looked up again on every call, not cached.
      return (Resources.Load(substanceLibraryName) as SubstanceLibrary).substancesToLoad;
    }
  }
}
