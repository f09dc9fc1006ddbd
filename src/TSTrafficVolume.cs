/*
 * Trigger volume for one road section that lists traffic cars on it. When a collider on the
 * "Traffic Cars" layer exits, its TSTrafficAI is removed.
 */
using UnityEngine;
using System.Collections.Generic;

[RequireComponent(typeof(BoxCollider))]
public class TSTrafficVolume : MonoBehaviour {

    public int maxAllowedCars = 10;
    public List<TSTrafficAI> carsOnThisSection = new List<TSTrafficAI>();



    void OnTriggerExit(Collider car) {

        if (car.gameObject.layer == LayerMask.NameToLayer("Traffic Cars")) {
            carsOnThisSection.Remove(car.GetComponent<TSTrafficAI>());
        }

    }
}
