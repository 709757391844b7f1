/*
 * Once enabled, activates each object in Hide in array order, one every a seconds. With a = 1 and
 * three entries, they appear at 1, 2 and 3 seconds. Disabling stops the rest of the sequence.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class AutoActives : MonoBehaviour {

    public GameObject[] Hide;
    public float a = 1;
    void OnEnable () {
        StartCoroutine("hide");
    }
    void OnDisable()
    {
        StopCoroutine("hide");
    }
    IEnumerator hide()
    {
        for (int i = 0; i < Hide.Length; i++)
        {
            yield return new WaitForSeconds(a);
            Hide[i].SetActive(true);
        }
    }
}
