using UnityEngine;

public class UIEffectManager:MonoBehaviour
{
    /// <summary>
    /// 顿=徳菅ｻ会\ue049
    /// </summary>
    /// <param name="itemType">鄂ｮ\ue2f0</param>
    /// <param name="id">id</param>
    public static void ShowPurchaseSuccessEffect(UIPurchaseEffect.ItemType itemType,int id)
    {
        // This passes the item type and id to UIPurchaseEffect.ShowUIPurchaseEffect.
        UIPurchaseEffect.ShowUIPurchaseEffect(itemType,id);
    }
}
