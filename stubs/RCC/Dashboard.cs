// Stand-in for the Realistic Car Controller's dashboard inputs: the car whose gauges the HUD shows.
using UnityEngine;

public class RCC_DashboardInputs : MonoBehaviour
{
    public RCC_CarControllerV3 carController;
}
