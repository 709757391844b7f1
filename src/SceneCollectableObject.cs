using UnityEngine;

/// <summary>
/// Applies a pickup's effect when the player touches it, then removes the pickup. value is used by
/// each type in its own way.
/// </summary>
public class SceneCollectableObject : MonoBehaviour
{
    private enum SceneCollectableEffectType
    {
        Nothing = 0,
        Temporary = 1,
        Lasting = 2,
    }

    private enum SceneCollectableType
    {
        Nothing = 0,
        Sp = 1, //Star Power
        Hp = 2,
        Star = 3,
        Heart = 4,
        Wing = 5,
        Diamond = 6,
        Shield = 7,
        Key = 8,
        Gift = 9,
        Boot = 10
    }

    [SerializeField]
    private SceneCollectableEffectType sceneCollectableEffectType;
    [SerializeField]
    private SceneCollectableType sceneCollectableType;
    [SerializeField]
    private float value;

    protected virtual void Start()
    {
        if (sceneCollectableEffectType == SceneCollectableEffectType.Lasting)
        {
        }
    }

    protected virtual void OnTriggerEnter(Collider collider)
    {
        if (collider.tag.Equals("Player"))
        {
            switch (sceneCollectableType)
            {
                case SceneCollectableType.Sp:
                    // Sp and Diamond drop the fraction of value before adding it.
                    LevelManager.Instance.buffManager.AddSp((int)value);
                    break;
                case SceneCollectableType.Hp:
                    PlayerController.curPlayer.AddHp(value);
                    break;
                case SceneCollectableType.Star:
                    PlayerController.curPlayer.Invincible(value, true); //Invincible
                    break;
                case SceneCollectableType.Heart:
                    // Heart, Wing, Shield, Key and Gift change nothing here, but the pickup is
                    // still destroyed.
                    break;
                case SceneCollectableType.Wing:
                    break;
                case SceneCollectableType.Diamond:
                    LevelManager.Instance.buffManager.AddDiamond((int)value);
                    break;
                case SceneCollectableType.Shield:
                    break;
                case SceneCollectableType.Key:
                    break;
                case SceneCollectableType.Gift:
                    break;
                case SceneCollectableType.Boot:
                    // The jump boost passes value together with a fixed 12.
                    PlayerController.curPlayer.TemporaryIncreaseJumpForce(value, 12f);
                    break;
            }
            // Any Player contact consumes the pickup, even a type with no effect.
            GameObject.Destroy(this.gameObject);
        }
    }
}
