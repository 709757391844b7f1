/*
 * Opens the coin popup under the popup root. Purchase does all its work inside the callback it
 * passes to PurchaseManager: it adds 30000 coins, saves the player record, refreshes the money
 * display, tops up stored bullets for guns 4 to 15, updates the weapon panel and closes the popup.
 */
using UnityEngine;

public class CoinPopup : GameCtrlBase
{
    public static void OpenCoinPopup()
    {
        GameObject targetGO = NGUITools.AddChild(UIManager.popupRoot, Resources.Load<GameObject>("UIPrefabs/MainMenu/CoinPopup"));
        targetGO.name = "CoinPopup";
    }

    public void Purchase()
    {
        PurchaseManager.Purchase(0, delegate
        {
            UIManager.playerInfo.coin += 30000;
     
            LocalDataService.UpdatePlayerInfo(UIManager.playerInfo);
            UIManager.currentCommonPanel.UpdateMoney();
            // Each id adds 20 times the first comma-separated bulletcount value, so "6,..." adds
            // 120. An id with no DyBullet row gets a new row with that count.
            for (int i = 4; i <= 15;i++){
            StGun st=LocalDataService.GetStGunById(i);
            DyBullet dy=LocalDataService.GetDyBulletById(i);
                if (dy==null){
                dy=new DyBullet();
                dy.count=int.Parse(st.bulletcount.Split(',')[0])*20;
                    LocalDataService.InsertDyBullet(dy);
                }else{
                dy.count+=int.Parse(st.bulletcount.Split(',')[0])*20;
                    LocalDataService.UpdateDyBullet(dy);
                }
            }
            UIManager.uiPanelDic[3].GetComponent<WeaponUIManager>().UpdateBullet();
            Close();
        });
    }
}
