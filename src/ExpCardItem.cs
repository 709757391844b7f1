/*
 * Represents one experience-card entry in the weapon panel. ShowExpCardItem instantiates the
 * prefab and fills in the static and owned card data, the owner panel and a selection callback,
 * then Init draws the quality, icon, name and count. Selection is single-choice through the weapon
 * panel's selectedExpCard. OnUpgrade consumes one card and deletes the record and the entry when
 * none remain.
 */
using UnityEngine;

/// <summary>
/// Handlers how to interact with ExpCard Item
/// </summary>
public class ExpCardItem : GameCtrlBase
{

    private WeaponUIManager weaponUI;

    public StExpCard stExpCard;

    public DyExpCard dyExpCard;

    private System.Action onSelect;

    public TweenScale selectTS;

    //Show the ExpCard Item under the parent
    public static ExpCardItem ShowExpCardItem(GameObject parent,WeaponUIManager _weaponUI, StExpCard _stExpCard, DyExpCard _dyExpCard, System.Action _onSelect)
    {
		GameObject expCardItem = NGUITools.AddChild(parent,Resources.Load<GameObject>("UIPrefabs/MainMenu/ExpCardItem"));
		
        // The object is named 10 minus the card id; for example, id 3 becomes "7".
        expCardItem.name = (10 - _stExpCard.id).ToString();
        ExpCardItem expCardItemCtrl = expCardItem.GetComponent<ExpCardItem>();
        // The fields are set before Init because InitUI reads them.
        expCardItemCtrl.weaponUI = _weaponUI;
        expCardItemCtrl.stExpCard = _stExpCard;
        expCardItemCtrl.dyExpCard = _dyExpCard;
        expCardItemCtrl.onSelect = _onSelect;
        expCardItemCtrl.Init();
        return expCardItemCtrl;
    }

    /// <summary>
    /// Initilaize ExpCard Item
    /// </summary>
    protected override void Init()
    {
        InitUI();
        base.Init();
    }

    /// <summary>
    /// Initialize UI
    /// </summary>
    private void InitUI()
    {
        this["quality"].Set(UIManager.UIQualityColorList[stExpCard.quality -1]);
        this["frame"].Set(UIManager.UIQualityColorList[stExpCard.quality - 1]);
        this["icon"].Set("EXP" + stExpCard.id);
        this["name"].Set(stExpCard.name);
        this["count"].Set(dyExpCard.count);
    }


    /// <summary>
    /// Select the ExpCard
    /// </summary>
    public void Select()
    {
        // Reselecting the current card is ignored. Otherwise the previous card loses its
        // highlight, this card becomes the panel's selection, the tween replays and onSelect runs.
        if (weaponUI.selectedExpCard == this)
        {
            return;
        }
        if (weaponUI.selectedExpCard != null) weaponUI.selectedExpCard.UnSelect();
        weaponUI.selectedExpCard = this;
        this["select"].target.gameObject.SetActive(true);
        selectTS.ResetToBeginning();
        selectTS.PlayForward();
        onSelect();
    }

    /// <summary>
    /// Unselect the ExpCard
    /// </summary>
    public void UnSelect()
    {
        this["select"].target.gameObject.SetActive(false);
    }

    public void OnUpgrade()
    {
        dyExpCard.count--;
        // At zero or below, the record is deleted and the panel's selection cleared before the
        // object is destroyed, so the panel keeps no reference to it.
        if (dyExpCard.count <= 0)
        {
            LocalDataService.DeleteDyExpCard(dyExpCard);
            weaponUI.selectedExpCard = null;
            Destroy(this.gameObject);
        }
        else
        {
            LocalDataService.UpdateDyExpCard(dyExpCard);
            this["count"].Set(dyExpCard.count);
        }
    }

    

    
}
