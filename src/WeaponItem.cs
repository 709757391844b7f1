/*
 * A weapon cell in WeaponUIManager's list. ShowWeapon creates the prefab under a parent, names it,
 * stores the owner, the guns and the callback, then Init draws quality colours, icon and name.
 * Select keeps weaponUI.selectedWeapon pointing at one item, hiding the previous item's highlight
 * before replaying the scale tween and calling onSelect.
 */
using System;
using UnityEngine;

public class WeaponItem : GameCtrlBase
{
    private WeaponUIManager weaponUI;
    public StGun stGun;
    public DyGun dyGun;
    private Action onSelect;
    public TweenScale selectTS;
    public static WeaponItem ShowWeapon(GameObject parent, WeaponUIManager _weaponUI, StGun _stGun, DyGun _dyGun, Action _onSelect)
    {
        GameObject weaponItem = NGUITools.AddChild(parent, Resources.Load<GameObject>("UIPrefabs/MainMenu/WeaponItem"));
        weaponItem.name = Tools.FormatWeaponName(_stGun);
        WeaponItem item = weaponItem.GetComponent<WeaponItem>();
        item.weaponUI = _weaponUI;
        item.stGun = _stGun;
        item.dyGun = _dyGun;
        item.onSelect = _onSelect;
        item.Init();
        return item;
    }

    protected override void Init()
    {
        InitUI();
        base.Init();
    }

    private void InitUI()
    {
        // quality is 1-based, so element quality - 1 is used.
        this["quality"].Set(UIManager.UIQualityColorList[stGun.quality - 1]);
        this["frame"].Set(UIManager.LabelQualityColorList[stGun.quality - 1]);
        this["icon"].Set("weapon" + stGun.id);
        this["name"].Set(dyGun.name);
    }

    public void Select()
    {
        // Clicking the selected item again returns before the tween and onSelect run.
        if (weaponUI.selectedWeapon == this)
        {
            return;
        }
        if (weaponUI.selectedWeapon != null)
        {
            weaponUI.selectedWeapon.UnSelect();
        }
        weaponUI.selectedWeapon = this;
        this["select"].target.gameObject.SetActive(true);
        selectTS.ResetToBeginning();
        selectTS.PlayForward();

        onSelect();
    }

    public void UnSelect()
    {
        this["select"].target.gameObject.SetActive(false);
    }
}
