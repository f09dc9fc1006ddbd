/*
 * Unity UI Button that recolours its TextMeshPro label while pressed. The label colour is cached
 * in Awake, switched to labelColorClick on pointer down and restored on pointer up.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using TMPro;



[AddComponentMenu("UI/DRATAVIOButton", 25)]
public class DRATAVIOButton : Button
{
    public TextMeshProUGUI lbText;
    public Color labelColorClick;
    private Color cachedColor;

    protected override void Awake()
    {
        // Captured once, so any later change to the label colour is overwritten on the next
        // release.
        cachedColor = this.lbText.color;
    }

    public override void OnPointerDown( PointerEventData eventData )
    {
        base.OnPointerDown( eventData );
        ChangeButtonAppareance();
    }

    public override void OnPointerUp( PointerEventData eventData )
    {
        base.OnPointerUp( eventData );
        RestoreButtonAppareance();
    }

    void RestoreButtonAppareance() 
    {
        this.lbText.color = cachedColor;
    }

    void ChangeButtonAppareance() 
    {
        this.lbText.color = labelColorClick;
    }
}
