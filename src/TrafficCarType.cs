/// <summary>
/// Six traffic vehicle body types, each matched to a paint array in TrafficCarPaintsPool.
/// </summary>
public enum TrafficCarType {
    berlina,
    pickup,
    ban,
    suv,
    truck,
    bus
}
