/*
 * A destructible core with hit points. TakeDamage truncates damage to an integer, lowers hp,
 * refreshes the health bar and, at zero, hides the bar and the Disruptor object. It also disables
 * its box colliders and adds an explosion 1.85 units up. Once hp is 0, further hits return at
 * once.
 */
using UnityEngine;

public class Core : SceneObjectBase, ITakeDamage
{
    [SerializeField]
    private GameObject Disruptor;

    public void TakeDamage(float damage, DAMAGE_TYPE_ENUM damageType)
    {
        if (data.hp == 0)
            return;

        int tempDamage = (int)damage;
        StartCoroutine(Hurt());
        FontCreate.Instance.ShowNumber(tempDamage, FONT_TYPE_ENUM.font_type_playerNormalDamageNumber, gameObject);
        // The test uses the truncated damage: hp 10 and damage 10.9 give 10 - 10 = 0, so hp goes
        // to 0.
        if (data.hp - tempDamage <= 0)
        {
            if (data.hp != 0)
            {
                data.hp = 0;
            }
            else
            {
                data.hp -= tempDamage;
            }
        }
        else
        {
            data.hp -= tempDamage;
        }
        hpBar.UpdateHp((float)data.hp / (float)data.maxHp);
        if (data.hp <= 0)
        {
            data.hp = 0;
            hpBar.gameObject.SetActive(false);
            this.Disruptor.SetActive(false);
            BoxCollider[] colliders = GetComponents<BoxCollider>();
            foreach (BoxCollider collider in colliders)
            {
                collider.enabled = false;
            }

            GameObject explosion = NGUITools.AddChild(gameObject, Resources.Load<GameObject>("New/Effect/InGame/Effect_TurretExplosion"));
            explosion.transform.localPosition = Vector3.up * 1.85f;
        }
    }
}
