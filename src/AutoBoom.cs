/*
 * Reads the material's "_Power" value at Start, then raises it by deltaTime / Speed every frame
 * until it reaches 8. For example, Speed 2 adds 0.5 per second.
 */
using UnityEngine;

public class AutoBoom : MonoBehaviour
{

    public float Power;
    public float Speed;
    MeshRenderer mr;
    void Start()
    {
        mr = GetComponent<MeshRenderer>();
        Power = mr.material.GetFloat("_Power");
    }

    void Update()
    {
        if (Power < 8)
        {
            Power += Time.deltaTime / Speed;
            mr.material.SetFloat("_Power", Power);
        }
    }
}
