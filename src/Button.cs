/*
 * Gives a menu button mouse feedback. Hovering swaps its text mesh to a hover material and widens
 * a child light. Clicking or leaving restores the original material, resets its color to the first
 * state color and shrinks the light. A click passes this button's transform to the ButtonControl
 * on the parent.
 */
using System;
using UnityEngine;

[Serializable]
public class Button : MonoBehaviour
{
    public Color[] stateColors;

    private ButtonControl buttonControl;

    private Transform myTransform;

    private MeshRenderer textMesh;

    private Material myMaterial;

    private Light myLight;

    public Material hoverMaterial;

    /// <summary>
    /// Needs a parent with a ButtonControl, and a Light and a MeshRenderer on this object or its
    /// children.
    /// </summary>
    public virtual void Awake()
    {
        myLight = (Light)GetComponentInChildren(typeof(Light));
        textMesh = (MeshRenderer)GetComponentInChildren(typeof(MeshRenderer));
        myMaterial = textMesh.sharedMaterial;
        myTransform = (Transform)GetComponent(typeof(Transform));
        buttonControl = (ButtonControl)myTransform.parent.GetComponent(typeof(ButtonControl));
    }

    public virtual void OnMouseOver()
    {
        // Hover and click are ignored while any dialog, search, naming or connecting state is
        // active on the parent. Exit has no such guard, so leaving always resets the look.
        if (buttonControl.enterServerPassword || buttonControl.screenType != ScreenType.None || buttonControl.createGame || buttonControl.searching || buttonControl.needName || buttonControl.connecting)
            return;
        textMesh.sharedMaterial = hoverMaterial;
        myLight.range = 5;
    }

    public virtual void OnMouseDown()
    {
        if (buttonControl.enterServerPassword || buttonControl.screenType != ScreenType.None || buttonControl.createGame || buttonControl.searching || buttonControl.needName || buttonControl.connecting)
            return;
        textMesh.sharedMaterial = myMaterial;
        // Setting the color on the shared material changes it for every renderer that uses that
        // material.
        myMaterial.color = stateColors[0];
        buttonControl.ClickedButton(myTransform);
        myLight.range = 2;
    }

    public virtual void OnMouseExit()
    {
        textMesh.sharedMaterial = myMaterial;
        myMaterial.color = stateColors[0];
        myLight.range = 2;
    }
}
