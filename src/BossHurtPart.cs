/*
 * At Start, finds the ITakeDamage component on bossAIData's object and keeps it in takeDamage.
 */
using UnityEngine;

public class BossHurtPart : MonoBehaviour
{
    public BossAIData bossAIData;
    public ITakeDamage takeDamage;

    private void Start()
    {
        takeDamage = bossAIData.GetComponent<ITakeDamage>();
    }
}
