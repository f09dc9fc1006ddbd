/*
 * Prepares the procedural materials of one scene in a coroutine, picking the library whose proxy
 * matches the requested scene index. Progress and completion go out through two static events, so
 * listeners such as SubstanceLoaderProxy need no reference to the loader. Each material without
 * cached data is rebuilt and polled until processing ends, one at a time in array order.
 */
using System.Collections;
using System.Linq;
using GameLibrary.Core.Utils.CustomYields;
using UnityEngine;
using UnityEngine.Events;

namespace DRATAVIO.ECDS2017.Gameplay.MaterialTools
{
  public class SubstanceLoader : MonoBehaviour
  {
    #region Class Events
    [System.Serializable] public class SubstanceProcessEvent : UnityEvent<float> { }
    [System.Serializable] public class SubstanceReadyEvent : UnityEvent { }
    /// <summary>
    /// Progress is the fraction of materials already handled, from 0 up to but never reaching 1.
    /// </summary>
    public static SubstanceProcessEvent OnSubstanceProcessEvent = new SubstanceProcessEvent();
    /// <summary>
    /// Raised after the last material, and also at once when no library matches the scene.
    /// </summary>
    public static SubstanceReadyEvent OnSubstanceReadyEvent = new SubstanceReadyEvent();


    #endregion

    #region Fields
    private const float TIME_TO_CHECK_SUBSTANCE = 0.5f;

    public SubstanceLibraryProxy[] substanceLibraries;

    /// <summary>
    /// Kept so StopRunning can stop exactly this coroutine; null when no load is running.
    /// </summary>
    private IEnumerator m_loadingRoutine = null;
    #endregion

    #region Overrides
    void Start()
    {
      // A global setting for all procedural materials, applied when this component starts.
      ProceduralMaterial.substanceProcessorUsage = ProceduralProcessorUsage.Half;
    }

    #endregion

    #region Methods
    public bool LoadSceneSubstances(int _sceneIdx)
    {
      // If several proxies share a scene index, the first one in the array wins.
      var _substanceLibraryProxy = substanceLibraries.FirstOrDefault(_p => _p.sceneIdx == _sceneIdx);
      if (_substanceLibraryProxy != null)
      {
        m_loadingRoutine = LoadSubstanceLibrary(_substanceLibraryProxy);
        StartCoroutine(m_loadingRoutine);
        return true;
      }

      // No library for this scene: ready is signalled at once so listeners waiting for it are not
      // left waiting.
      OnSubstanceReadyEvent.Invoke();
      return false;
    }

    public void StopRunning()
    {
      if (m_loadingRoutine != null)
      {
        // The ready event is not raised when a load is stopped here.
        StopCoroutine(m_loadingRoutine);
        m_loadingRoutine = null;
      }
    }

    private IEnumerator LoadSubstanceLibrary(SubstanceLibraryProxy _substanceLibraryProxy)
    {
      var uncheckedSubstances = _substanceLibraryProxy.substancesToLoad();

      var substancesLength = uncheckedSubstances.Length;
      for (int i = 0; i < substancesLength; i++)
      {
        // Sent before material i is handled, so with 4 materials the values are 0, 0.25, 0.5 and
        // 0.75; completion comes from the ready event, not from a value of 1.
        OnSubstanceProcessEvent.Invoke(i / (float) substancesLength);

        var actualSubstance = uncheckedSubstances[i];
        if (!actualSubstance.isCachedDataAvailable)
        {
          // Textures regenerate while the loop below checks isProcessing every 0.5 seconds, so the
          // next material starts only after this one finishes.
          actualSubstance.RebuildTextures();
          while (actualSubstance.isProcessing)
          {
            yield return new Wait4SecondsRealtime(TIME_TO_CHECK_SUBSTANCE);
          }
        }
        else
        {
          // A cached material is not rebuilt; only the first entry of its generated textures is
          // read.
          actualSubstance.GetGeneratedTextures().GetValue(0);
        }
      }

      OnSubstanceReadyEvent.Invoke();
      // Cleared so a later StopRunning call has nothing to stop.
      m_loadingRoutine = null;
      yield break;
    }
    #endregion
  }
}
