/*
 * Shows a player model in the UI holding the weapon its dyRole has equipped, and keeps the idle
 * animation matched to that weapon. ShowUIPlayer loads the prefab from a path built from name and
 * stores the role and layer. Init then activates the weapon, moves the children to the named
 * layer, sets the Animator's Idle and idletype parameters and subscribes to
 * WeaponUIManager.UpdateEquipedWeaponEvent. When that event fires, ChangeWeapon swaps the visible
 * weapon child and sets the idle parameters again.
 */
using UnityEngine;

public class UIPlayerCtrl : MonoBehaviour
{
    /// <summary>
    /// Child index of the active weapon under weapons: the gun's id minus 1, so gun 3 is child 2.
    /// It starts at 0.
    /// </summary>
    private int curWeaponIndex;
    /// <summary>
    /// The equipped StGun's gun value, passed to the Animator's idletype integer.
    /// </summary>
    private int curWeaponType;
    public Animator animator;
    public Transform weapons;
    public DyRole dyRole;
    private string layer;
    private StGun primarygun;
    public static UIPlayerCtrl ShowUIPlayer(GameObject parent, DyRole _dyRole, string name, string _layer)
    {
        // For example, name "Hero" loads New/Player/Hero/Hero_UI.
        GameObject uiPlayer = NGUITools.AddChild(parent, Resources.Load<GameObject>("New/Player/" + name + "/" + name + "_UI"));
        uiPlayer.name = name;
        UIPlayerCtrl playerCtrl = uiPlayer.GetComponent<UIPlayerCtrl>();
        playerCtrl.dyRole = _dyRole;
        playerCtrl.layer = _layer;
        playerCtrl.Init();
        return playerCtrl;
    }

    protected void Init()
    {
        ShowWeapon();
        // Runs after ShowWeapon, so the newly shown weapon child moves to the layer too.
        // LayerMask.NameToLayer returns -1 for an unknown layer name.
        NGUITools.SetChildLayer(transform, LayerMask.NameToLayer(layer));
        animator.SetBool("Idle", true);
        animator.SetInteger("idletype", curWeaponType);
        WeaponUIManager.UpdateEquipedWeaponEvent += ChangeWeapon;
    }

    /// <summary>
    /// Uses the primary gun when primarygun_id is above 0 and otherwise assistantgun_id. The chosen
    /// DyGun's stgun_id gives the StGun, whose id picks the child to show after the old child is
    /// hidden.
    /// </summary>
    public void ShowWeapon()
    {
        if(dyRole.primarygun_id > 0)
        {
            primarygun = LocalDataService.GetStGunById(LocalDataService.GetDyGunById(dyRole.primarygun_id).stgun_id);
            weapons.GetChild(curWeaponIndex).gameObject.SetActive(false);
            curWeaponIndex = primarygun.id - 1;
            weapons.GetChild(curWeaponIndex).gameObject.SetActive(true);
            curWeaponType = primarygun.gun;
        }
        else
        {
            primarygun = LocalDataService.GetStGunById(LocalDataService.GetDyGunById(dyRole.assistantgun_id).stgun_id);
            weapons.GetChild(curWeaponIndex).gameObject.SetActive(false);
            curWeaponIndex = primarygun.id - 1;
            weapons.GetChild(curWeaponIndex).gameObject.SetActive(true);
            curWeaponType = primarygun.gun;
        }
    }

    /// <summary>
    /// Hides the current weapon, takes the new role, repeats ShowWeapon's choice of gun and then
    /// sets the idle parameters again through OnAnimationFinished.
    /// </summary>
    private void ChangeWeapon(DyRole _dyRole)
    {
        weapons.GetChild(curWeaponIndex).gameObject.SetActive(false);
        dyRole = _dyRole;
        if (dyRole.primarygun_id > 0)
        {
            primarygun = LocalDataService.GetStGunById(LocalDataService.GetDyGunById(dyRole.primarygun_id).stgun_id);
            weapons.GetChild(curWeaponIndex).gameObject.SetActive(false);
            curWeaponIndex = primarygun.id - 1;
            weapons.GetChild(curWeaponIndex).gameObject.SetActive(true);
            curWeaponType = primarygun.gun;
        }
        else
        {
            primarygun = LocalDataService.GetStGunById(LocalDataService.GetDyGunById(dyRole.assistantgun_id).stgun_id);
            weapons.GetChild(curWeaponIndex).gameObject.SetActive(false);
            curWeaponIndex = primarygun.id - 1;
            weapons.GetChild(curWeaponIndex).gameObject.SetActive(true);
            curWeaponType = primarygun.gun;
        }
        OnAnimationFinished();
    }

    public void OnAnimationFinished()
    {
        animator.SetBool("Idle", true);
        animator.SetInteger("idletype", curWeaponType);
    }

    void OnEnable()
    {
        // An Animator resets its parameters when its object is disabled unless
        // keepAnimatorStateOnDisable is set, so they are set again on every enable.
        animator.SetBool("Idle", true);
        animator.SetInteger("idletype", curWeaponType);
    }

    void OnDestroy()
    {
        // The event is static, so removing the handler stops a destroyed model from being called.
        WeaponUIManager.UpdateEquipedWeaponEvent -= ChangeWeapon;
    }
}
