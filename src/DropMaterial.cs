/*
 * A pooled material pickup. Build launches it with physics, tints its frame by the material's
 * quality and loads its icon by id. Update re-enables the collider after the base delay. After 1.5
 * seconds it freezes physics and homes in on the player every frame. Touching the player despawns
 * it.
 */
using PathologicalGames;
using UnityEngine;

public class DropMaterial : SceneDropBase
{
    [SerializeField]
    private float speed;
    [SerializeField]
    private float WaitTime;
    [SerializeField]
    private MeshRenderer frame, icon;

    private bool needMove;
    private Vector3 dir;

    public void Build(int materialId)
    {
        curCollider.enabled = false;
        rigid.useGravity = true;
        rigid.isKinematic = false;
        WaitTime = 1.5f;
        needMove = false;
        WaitToEnableColliderStartTime = Time.time;
        // Launched higher than a coin, with 500 upward force.
        rigid.AddForce(new Vector3(Random.Range(-150f, 150f), 500, 0));

        StMaterial material = LocalDataService.GetStMaterialById(materialId);

        // Any quality other than C, B or A leaves the frame tint unchanged.
        switch ((Material_Quality_Enum)material.materialQuality)
        {
            case Material_Quality_Enum.C:
                frame.material.SetColor("_TintColor", Color.green);               
                break;
            case Material_Quality_Enum.B:
                frame.material.SetColor("_TintColor", Color.blue);
                break;
            case Material_Quality_Enum.A:
                frame.material.SetColor("_TintColor", new Color(1f, 0, 1f));
                break;
        }
        // The path ends with the id, so id 12 loads ".../material12".
        icon.material.SetTexture("Tex", Resources.Load<Texture>("New/InGameUI/Materials/material" + materialId));
    }

    public override void OnTrigger(Collider other)
    {
        if (other.gameObject.tag.Equals("Player"))
        {
            // Only returns the pickup to the pool; no value is granted here.
            LevelManager.Instance.enemySpawnPool.Despawn(transform);
        }
    }

    void Update()
    {
        if (Time.time - WaitToEnableColliderStartTime >= WaitToEnableColliderTime && !curCollider.enabled)
        {
            curCollider.enabled = true;
        }

        if (WaitTime <= 0f && !needMove)
        {
            needMove = true;
        }
        else
        {
            WaitTime -= Time.deltaTime;
            if (WaitTime <= 0)
            {
                rigid.isKinematic = true;
            }
        }
        if (needMove)
        {
            // Recomputed every frame, so the pickup follows a moving player, aiming half a unit
            // above the player's position.
            dir = PlayerController.curPlayer.transform.position + Vector3.up * 0.5f - transform.position;
            dir.Normalize();
            transform.Translate(dir * Time.deltaTime * speed, Space.World);
        }
    }
}
