/*
 * Empty marker component; CarLightRay finds it and uses its transform as the light direction.
 */
using UnityEngine;

namespace DRATAVIO.ECDS2017
{
	public class DRATAVIOLightSourceFinder : MonoBehaviour
	{
		
	}
}
