/*
 * Empty component whose shared instance comes from MonoSingleton's ShareInstance.
 */
using UnityEngine;

public class CtripManager : MonoSingleton<CtripManager> {
    
}
