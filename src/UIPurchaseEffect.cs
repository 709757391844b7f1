/*
 * Shows a short purchase-success popup under the PopupUIParent object, picks an icon from the item
 * type and id, and destroys the popup after 1.25 seconds.
 */
using UnityEngine;

public class UIPurchaseEffect : GameCtrlBase
{
    public enum ItemType
    {
        material,
        money,
        head,
    }
    ItemType itemType;
    int id;

    public static GameObject ShowUIPurchaseEffect(ItemType _itemType, int _id)
    {
        GameObject panelObj = NGUITools.AddChild(GameObject.Find("PopupUIParent"), (GameObject)Resources.Load("New/Effect/UI/Effect_PurchaseSuccess"));
        panelObj.name = "UIPurchaseEffect";
        UIPurchaseEffect panel = panelObj.GetComponent<UIPurchaseEffect>();
        panel.itemType = _itemType;
        panel.id = _id;
        panel.Init();
        return panelObj;
    }

    protected override void Init()
    {
        InitUI();
        Destroy(gameObject, 1.25f);
        base.Init();
    }

    void InitUI()
    {
        string iconName = string.Empty;
        switch (itemType)
        {
            case ItemType.material: iconName = "WeaponPart_" + id; break;
            case ItemType.money:
                // Money ids split into three icons: ids 4 and below show diamond, 5 and 6 show
                // coin, and anything above 6 shows sp.
                if (id <= 4)
                {
                    iconName = "diamond";
                }
                else if (id >= 5 && id <= 6)
                {
                    iconName = "coin";
                }
                else
                {
                    iconName = "sp";
                }
                break;
            // Head icons use the id directly, so id 3 gives head3.
            case ItemType.head: iconName = "head" + id; break;
        }
        this["icon"].Set(iconName);
        // The sp icon gets a fixed height of 166 after its sprite is set.
        if (iconName.Equals("sp"))
        {
            this["icon"].target.GetComponent<UISprite>().height = 166;
        }
    }
}
