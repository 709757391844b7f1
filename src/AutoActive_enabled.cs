/*
 * Once enabled, waits delay seconds, activates hide, and then disables this component. Disabling
 * before the delay ends cancels the activation.
 */
using UnityEngine;
using System.Collections;

public class AutoActive_enabled : MonoBehaviour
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
        this.enabled = false;
    }
}
