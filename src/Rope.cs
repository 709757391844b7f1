/*
 * Shows a rope that an enemy slides down. Build sets the rope's angle and plays its scale tween
 * from the start. RopeDownFinishCallBack then switches the enemy to its spawn state, so Build must
 * come first. The texture is tiled to match the rope's length, and OnDisable shrinks the first
 * child back to zero height.
 */
using UnityEngine;

public class Rope : MonoBehaviour
{
    public enum RopeDownType
    {
        Nothing = 0,
        RopeDownType1 = 1,
        RopeDownType2 = 2,
        RopeDownType3 = 3,
        RopeDownType4 = 4,
        RopeDownType5 = 5,
        RopeDownType6 = 6
    }

    [SerializeField]
    private TweenScale tweenScale;
    private EnemyGroundAI enemy;
    public MeshRenderer rope;
    private Material ropeMaterial;
    // Use this for initialization
    void Start()
    {
        // Renderer.material gives this renderer its own material instance, so the tiling does not
        // change other ropes.
        ropeMaterial = rope.GetComponent<MeshRenderer>().material;
    }

    public void Build(RopeDownType _ropeDownType, EnemyGroundAI _enemy)
    {
        enemy = _enemy;
        // Types 2 to 5 tilt around Z by 45, -45, 30 and -30 degrees, and type 6 tilts 30 degrees
        // around X. Nothing keeps the current rotation.
        switch (_ropeDownType)
        {
            case RopeDownType.RopeDownType1:
                this.transform.localEulerAngles = Vector3.zero;
                break;
            case RopeDownType.RopeDownType2:
                this.transform.localEulerAngles = Vector3.forward * 45;
                break;
            case RopeDownType.RopeDownType3:
                this.transform.localEulerAngles = Vector3.forward * -45;
                break;
            case RopeDownType.RopeDownType4:
                this.transform.localEulerAngles = Vector3.forward * 30;
                break;
            case RopeDownType.RopeDownType5:
                this.transform.localEulerAngles = Vector3.forward * -30;
                break;
            case RopeDownType.RopeDownType6:
                this.transform.localEulerAngles = Vector3.right * 30;
                break;
        }

        tweenScale.ResetToBeginning();
        tweenScale.PlayForward();
    }

    // Update is called once per frame
    void Update()
    {
        // Tiling follows the length: a y scale of 3 repeats the texture 6 times, so it does not
        // look stretched.
        ropeMaterial.mainTextureScale = new Vector2(1, rope.transform.localScale.y * 2);
    }

    public void RopeDownFinishCallBack()
    {
        enemy.SetSpawnState();
    }

    void OnDisable()
    {
        // Zero Y height, so the rope starts collapsed when it is reused.
        transform.GetChild(0).localScale = new Vector3(8, 0, 8);
    }
}
