/*
 * Sizes a conveyor belt from two text properties: a side and a length. The belt mesh is stretched
 * along x to the length, and both materials are tiled length times so the pattern keeps its size.
 * The second material's scroll speed is set to -1/length, and the end arcs and gears are placed at
 * proportional offsets.
 */
using System.Globalization;
using UnityEngine;

public class ConveyerBelt : SceneObjectScriptableBase
{
    [SerializeField]
    private float length;
    [SerializeField]
    private Transform belt;

    private Material beltMaterial1, beltMaterial2;

    [SerializeField]
    private Transform leftArc, rightArc;

    [SerializeField]
    private Transform leftGear, rightGear;

    private float arcOffest = 0.44f;
    private float gearOffest = 0.42f;
    public override void Build(params string[] properties)
    {
        // "Left" shifts the belt 0.4 along x and mirrors its z scale; any other text leaves the
        // transform as it is.
        if (properties[0].Equals("Left"))
        {
            transform.localPosition = Vector3.right * 0.4f;
            transform.localScale = new Vector3(1, 1, -1);
        }

        length = float.Parse(properties[1], CultureInfo.InvariantCulture);

        belt.localScale = new Vector3(length, 1, 2);

        // Renderer.materials returns instanced copies, so these changes affect only this belt.
        beltMaterial1 = belt.GetComponent<MeshRenderer>().materials[0];
        beltMaterial1.SetTextureScale("_MainTex", new Vector2(1, length));


        beltMaterial2 = belt.GetComponent<MeshRenderer>().materials[1];
        beltMaterial2.SetTextureScale("_Tex", new Vector2(1, length));
        // Length 5 gives a speed of -0.2.
        beltMaterial2.SetFloat("_Speed", -1 / length);


        // Length 5 puts the arcs at x = ±2.2 and the gears at x = ±2.1.
        leftArc.localPosition = new Vector3(arcOffest * length, 0, 0.2f);
        rightArc.localPosition = new Vector3(-arcOffest * length, 0, 0.2f);


        leftGear.localPosition = new Vector3(gearOffest * length, -0.3f, 0.2f);
        rightGear.localPosition = new Vector3(-gearOffest * length, -0.3f, 0.2f);

    }
}
