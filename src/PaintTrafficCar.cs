/*
 * Gives a traffic car a random paint each time it is enabled. It asks the scene's
 * TrafficCarPaintsPool for a material matching the car's vehicle type and assigns it to every
 * listed renderer. Both lookups are repeated inside Initialice, because OnEnable runs before
 * Start.
 */
using UnityEngine;

public class PaintTrafficCar : MonoBehaviour
{
    public Renderer[] carRenderer;
    public Material selectedMaterial;

    DRATAVIOInputGetTrafficAILow vehicle;

    TrafficCarPaintsPool paintsPool;

    /// <summary>
    /// By the time Start runs, OnEnable has usually filled both references already, so these checks
    /// only cover anything still missing.
    /// </summary>
    void Start()
    {
        if (vehicle == null)
        {
            vehicle = GetComponent<DRATAVIOInputGetTrafficAILow>();
        }

        if (paintsPool == null)
        {
            paintsPool = FindObjectOfType<TrafficCarPaintsPool>();
        }
    }

    /// <summary>
    /// Runs again each time the object is re-enabled, for example when reused, so the car gets a
    /// fresh colour every time.
    /// </summary>
    void OnEnable()
    {
        Initialice();        
    }

    void OnDisable()
    {

    }

    void Initialice()
    {
        if (vehicle == null)
        {
            vehicle = GetComponent<DRATAVIOInputGetTrafficAILow>();
        }

        if (paintsPool == null)
        {
            paintsPool = FindObjectOfType<TrafficCarPaintsPool>();
        }

        ApplyPaintToTrafficCar();
    }

    public void ApplyPaintToTrafficCar()
    {
        selectedMaterial = paintsPool.GetRandomTrafficCarPaint(vehicle.typeOfVehicle);

        for (int paintIndex = 0; paintIndex < carRenderer.Length; paintIndex++ )
        {
            // Every listed renderer gets the same material, so all painted parts of one car match.
            carRenderer[paintIndex].material = selectedMaterial;
        }
    }
}
