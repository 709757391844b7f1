using UnityEngine;

public class AutoBlack : MonoBehaviour
{

    public float speed;
    MeshRenderer myauto;
    Color col;
    void OnEnable()
    {
        // The start colour is cached only once, so a pooled reuse continues from the faded colour.
        if (myauto == null)
        {
            myauto = GetComponent<MeshRenderer>();
            col = GetComponent<MeshRenderer>().material.color;
            GetComponent<MeshRenderer>().material.color = col;
        }
    }

    // Update is called once per frame
    void Update()
    {
        GetComponent<MeshRenderer>().material.color = col;
        // Once any channel reaches or passes zero, the colour snaps to fully clear.
        if ((col.r > 0 && col.g > 0) && (col.b > 0 && col.a > 0))
        {
            col = new Color(col.r - speed * Time.deltaTime, col.g - speed * Time.deltaTime, col.b - speed * Time.deltaTime, col.a - speed * Time.deltaTime);
        }
        else
        {
            col = Color.clear;
        }
    }
}
