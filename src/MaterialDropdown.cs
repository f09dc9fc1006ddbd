/*
 * Fills a dropdown with the listed materials' names, then sets each renderer's shared material to
 * the chosen one, starting with the first.
 */
using UnityEngine;
using UnityEngine.UI;

public class MaterialDropdown : MonoBehaviour {

	public Dropdown materialDropdown;
	public Renderer[] meshes;
	public Material[] materialList;

	void Start ()
	{
		materialDropdown.options.Clear ();

		for (int i = 0; i < materialList.Length; i++) 
		{
			materialDropdown.options.Add (new Dropdown.OptionData () { text = materialList [i].name });
		}

		materialDropdown.RefreshShownValue ();
		materialDropdown.value = 0;
		ChangeMaterial (materialDropdown.value);
	}

	public void ChangeMaterial(int newMaterial)
	{
		
		if (materialList.Length > 0) 
		{
			// The modulo keeps the index in range. With 3 materials, value 4 picks index 1.
			int normalizedValue = newMaterial % materialList.Length;
			for (int i = 0; i < meshes.Length; i++) 
			{
				meshes [i].sharedMaterial = materialList [normalizedValue];
			}
		}
	}

}
