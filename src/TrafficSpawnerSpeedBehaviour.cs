/*
 * Component holding inspector references to a TSTrafficSpawner and a pivot Transform.
 */
using UnityEngine;

public class TrafficSpawnerSpeedBehaviour : MonoBehaviour {

    public TSTrafficSpawner trafficSpawner;
    public Transform trafficSpawnerPivot;


}
