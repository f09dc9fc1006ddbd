/*
 * Asset holding the procedural materials that one scene's loader should prepare.
 */
using UnityEngine;

namespace DRATAVIO.ECDS2017.Gameplay.MaterialTools
{
  [CreateAssetMenu(menuName = "DRATAVIO/ECDS 2017/Substance/Library")]
  public class SubstanceLibrary : ScriptableObject
  {
    public ProceduralMaterial[] substancesToLoad;
  }
}
