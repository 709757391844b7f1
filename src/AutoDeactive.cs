/*
 * Once enabled, waits delay seconds and then deactivates show. Disabling first cancels the
 * deactivation.
 */
using System.Collections;
using UnityEngine;

public class AutoDeactive : MonoBehaviour
{
    public GameObject show;
    public float delay = 1;
    void OnEnable()
    {
        StartCoroutine("Show");
    }
    void OnDisable()
    {
        StopCoroutine("Show");
    }
    IEnumerator Show()
    {
        yield return new WaitForSeconds(delay);
        show.SetActive(false);
    }
}
