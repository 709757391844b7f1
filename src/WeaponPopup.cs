/*
 * Shows a popup for one gun config and, in the callback passed to PurchaseManager.Purchase, saves
 * that gun and its ammunition locally. OpenWeaponPopup builds the prefab under the popup root,
 * stores the id, then calls Init, which fills the labels before running base initialisation.
 * Purchase reads the same config again inside the callback and builds a level-1 gun from the first
 * entry of each comma-separated stat.
 */
using System;
using System.Globalization;
using UnityEngine;
using UnityEngine.UI;

public class WeaponPopup : GameCtrlBase {

    private int id;

	public static void OpenWeaponPopup(int id){
        GameObject obj = NGUITools.AddChild(UIManager.popupRoot,Resources.Load<GameObject>("UIPrefabs/MainMenu/WeaponPopup"));
        obj.name = "WeaponPopup";
        var self = obj.GetComponent<WeaponPopup>();
        // The id must be set before Init, because InitUI looks up the config by it.
        self.id = id;
        self.Init();
	}

	protected override void Init ()
	{
        InitUI();
        base.Init();
	}

	private void InitUI(){
        StGun config = LocalDataService.GetStGunById(id);
        this["name"].Set("[b]"+config.name_cn);
        this["type"].Set("[b]"+config.gunType);
        // Stats are comma-separated lists and only the first value is shown, so "12.5,15,18" shows
        // 12.5. The invariant culture keeps '.' as the decimal point on any device locale.
        this["attackpower"].Set(float.Parse(config.attackdamage.Split(new char[]{','})[0], CultureInfo.InvariantCulture));
        this["attackspeed"].Set(config.attackspeed);
        this["lethality"].Set(float.Parse(config.lethality.Split(new char[]{','})[0], CultureInfo.InvariantCulture));
        this["bullet"].Set(config.name_cn + "子弹x99箱");
        this["bulleticon"].Set("weapon" + config.id + "Bullet");
        this["armo"].Set("（每箱包含" + int.Parse(config.bulletcount.Split(new char[]{','})[0]) + "发子弹）");
	}

    public void Purchase(){
        PurchaseManager.Purchase(PurchaseID.AR, () =>{ 
            StGun config = LocalDataService.GetStGunById(id);
            DyGun dyGunAR = new DyGun();
            dyGunAR.stgun_id = config.id;
            dyGunAR.level = 1;
            dyGunAR.exp = 0;
            dyGunAR.attackdamage = float.Parse(config.attackdamage.Split(new char[]{','})[0], CultureInfo.InvariantCulture);
            dyGunAR.hitrating = float.Parse(config.hitrating.Split(new char[]{','})[0], CultureInfo.InvariantCulture);
            dyGunAR.criticalstrike = float.Parse(config.criticalstrike.Split(new char[]{','})[0], CultureInfo.InvariantCulture);
            dyGunAR.criticalstrikedamage = float.Parse(config.criticalstrikedamage.Split(new char[]{','})[0], CultureInfo.InvariantCulture);
            dyGunAR.lethality = float.Parse(config.lethality.Split(new char[]{','})[0], CultureInfo.InvariantCulture);
            dyGunAR.attackspeed = config.attackspeed;
            dyGunAR.bulletcount = int.Parse(config.bulletcount.Split(new char[]{','})[0]);
            dyGunAR.reloadtime = float.Parse(config.reloadtime.Split(new char[]{','})[0], CultureInfo.InvariantCulture);
            dyGunAR.stability = float.Parse(config.stability.Split(new char[]{','})[0], CultureInfo.InvariantCulture);
            dyGunAR.range = config.range;
            dyGunAR.name = config.name_cn;
            LocalDataService.InsertDyGun(dyGunAR);

            // Ammunition is looked up by the popup's gun id, so buying again adds to the existing
            // record.
            DyBullet dyBullet = LocalDataService.GetDyBulletById(this.id);
            if(dyBullet == null){
                dyBullet = new DyBullet();
                // 99 boxes of one magazine each, so a bulletcount of 30 gives 2970 bullets.
                dyBullet.count = dyGunAR.bulletcount * 99;
                LocalDataService.InsertDyBullet(dyBullet);
            }else{
                dyBullet.count += dyGunAR.bulletcount * 99;
                LocalDataService.UpdateDyBullet(dyBullet);
            }
            // The popup closes only after the gun and bullets are written.
            Close();
        });
    }
}
