/*
 * Keeps one material array per traffic car body type and returns a random paint from the array
 * matching the requested type.
 */
using UnityEngine;

public class TrafficCarPaintsPool : MonoBehaviour {

    public Material[] berlinaCarMaterials;
    public Material[] banCarMaterials;
    public Material[] suvCarMaterials;
    public Material[] pickupCarMaterials;
    public Material[] truckCarMaterials;
    public Material[] busCarMaterials;

	/// <summary>
	/// Random.Range with int bounds excludes the upper one, so 3 materials give index 0, 1 or 2.
	/// Each array needs at least one material, because an empty one yields index 0 and the lookup
	/// throws.
	/// </summary>
	public Material GetRandomTrafficCarPaint(TrafficCarType car)
    {
        var matIndex = 0;
        switch (car) {
            case TrafficCarType.ban:
                matIndex = Random.Range(0, banCarMaterials.Length);
                return banCarMaterials[matIndex];
            case TrafficCarType.berlina:
                matIndex = Random.Range(0, berlinaCarMaterials.Length);
                return berlinaCarMaterials[matIndex];
            case TrafficCarType.bus:
                matIndex = Random.Range(0, busCarMaterials.Length);
                return busCarMaterials[matIndex];
            case TrafficCarType.pickup:
                matIndex = Random.Range(0, pickupCarMaterials.Length);
                return pickupCarMaterials[matIndex];
            case TrafficCarType.suv:
                matIndex = Random.Range(0, suvCarMaterials.Length);
                return suvCarMaterials[matIndex];
            case TrafficCarType.truck:
                matIndex = Random.Range(0, truckCarMaterials.Length);
                return truckCarMaterials[matIndex];
            // Returns null for any value outside the six named types, such as an out-of-range int
            // cast.
            default:
                return null;
        }
    }
}
