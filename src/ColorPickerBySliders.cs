/*
 * Each frame, builds an opaque colour from the three sliders, taking their values as red, green
 * and blue channels between 0 and 1.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Just a demo for picking color by using sliders.
/// </summary>
public class ColorPickerBySliders : MonoBehaviour {

	public Color color;
	public Slider redSlider, greenSlider, blueSlider;

	// Update is called once per frame
	public void Update () {

		color = new Color (redSlider.value, greenSlider.value, blueSlider.value);

	}

}
