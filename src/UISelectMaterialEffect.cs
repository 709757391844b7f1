/*
 * Holds a material pair and a callback given through Build. OnFinished spawns a selection effect
 * under UIManager.uiRoot at this object's local position, then passes the pair to the callback.
 */
using System;
using UnityEngine;

public class UISelectMaterialEffect : MonoBehaviour
{
    StMaterial stMaterial;
    DyMaterial dyMaterial;
    Action<StMaterial, DyMaterial> onFinished;

    public void Build(StMaterial _stMaterial, DyMaterial _dyMaterial, Action<StMaterial, DyMaterial> _onFinished)
    {
        stMaterial = _stMaterial;
        dyMaterial = _dyMaterial;
        onFinished = _onFinished;
    }

    public void OnFinished()
    {
        // Relies on UIManager.uiRoot having been found during UIManager's start-up.
        GameObject panelObj = NGUITools.AddChild(UIManager.uiRoot, (GameObject)Resources.Load("New/Effect/UI/Effect_SelectedMaterial"));
        panelObj.transform.localPosition = this.transform.localPosition;
        if (onFinished != null)
        {
            onFinished(stMaterial, dyMaterial);
        }
    }
}
