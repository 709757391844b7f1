/*
 * Base for marker-built objects; Build receives the marker's dash-separated arguments and does
 * nothing by default.
 */
using UnityEngine;

public class SceneObjectScriptableBase : MonoBehaviour
{
    public virtual void Build(params string[] properties)
    {

    }
}
