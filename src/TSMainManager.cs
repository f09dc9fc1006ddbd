using UnityEngine;
using System.Xml.Serialization;
using System.Collections.Generic;

#if UNITY_EDITOR
using UnityEditor;
#endif

[RequireComponent(typeof(TSTrafficLightCheck))]
public class TSMainManager : MonoBehaviour
{
    [XmlArray("Lanes")]
    [XmlArrayItem("Lane")]
    [SerializeField] public TSLaneInfo[]             lanes;
    public int                  menuSelection;
    public int                  laneMenuSelection;
    public int                  connectionsMenuSelection;
    public int                  settingsMenuSelection;
    public bool                 junctionsProcessed = false;
    public float                visualLinesWidth = 5.0f;
    public float                resolution = 4.0f;
    public float                resolutionConnectors = 2.3f;
    public float                laneCurveSpeedMultiplier = 0.7f;
    public float                connectorsCurveSpeedMultiplier = 0.7f;
    public TSLaneInfo.VehicleType defaultVehicleType = TSLaneInfo.VehicleType.Any;

    [SerializeField]
    public List<VehicleTypePresets> vehicleTypePresets = new List<VehicleTypePresets>();
    
    public float scaleFactor = 1.0f;
    
    [System.Serializable]
    public class VehicleTypePresets
    {
        public TSLaneInfo.VehicleType vehicleType;
        public string name;
    }
}


[System.Serializable]
public class TSConnectorOtherPoints 
{
    [XmlElement("a1")]public int lane = -1;
    [XmlElement("a2")]public int connector = -1;
    [XmlElement("a3")]public int pointIndex = -1;
}
