/*
 * Once the object is enabled, waits delay seconds and then activates hide. The coroutine is
 * started and stopped by name, so disabling the object first cancels the activation.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class AutoActive : MonoBehaviour
{
    public GameObject hide;
    public float delay = 1;
    void OnEnable()
    {
        StartCoroutine("Hide");
    }
    void OnDisable()
    {
        StopCoroutine("Hide");
    }
    IEnumerator Hide()
    {
        yield return new WaitForSeconds(delay);
        hide.SetActive(true);
    }
}
