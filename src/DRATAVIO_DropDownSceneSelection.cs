/*
 * Loads the scene chosen in a dropdown by passing its index, then triggering the change.
 */
using UnityEngine;
using UnityEngine.UI;

public class DRATAVIO_DropDownSceneSelection : MonoBehaviour
{
    public RCC_Demo mainUIscript;
    public Dropdown option;

    public void buttonPressed()
    {
        mainUIscript.SelectScene(option.value);
        mainUIscript.ChangeScene();
    }
}
