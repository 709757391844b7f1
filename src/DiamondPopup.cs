/*
 * Shows the diamond pack popup and grants the pack's contents once the purchase callback runs.
 * OpenDiamondPopup instantiates the prefab under the popup root. Purchase hands a reward callback
 * to PurchaseManager. That callback adds diamonds and weapon pieces to the shared player info,
 * saves it and refreshes the money display. It then tops up five materials, pushes each change to
 * the equipment and store panels, and closes the popup.
 */
using UnityEngine;

/// <summary>
/// Handlers how to interact with DiamondPopup
/// </summary>
public class DiamondPopup : GameCtrlBase
{
    //Open DiamondPopup Panel
    public static void OpenDiamondPopup()
    {
        GameObject mainMenuPanel = NGUITools.AddChild(UIManager.popupRoot, Resources.Load<GameObject>("UIPrefabs/MainMenu/DiamondPopup"));
        // The instance gets a fixed name so it can be identified under the popup root.
        mainMenuPanel.name = "DiamondPopup";
    }

    /// <summary>
    /// Fake Purchase
    /// Add Items after Purchase
    /// </summary>
    public void Purchase()
    {
        //Initiate a fake purchase
        PurchaseManager.Purchase(0, ()=> {

            //Add 500 diamonds
            UIManager.playerInfo.diamond += 500;

            //Add 5 wepon pieces
            UIManager.playerInfo.weaponpiece += 5;

            //Update local database
            LocalDataService.UpdatePlayerInfo(UIManager.playerInfo);

            //Update UI
            UIManager.currentCommonPanel.UpdateMoney();

            //Add 30 equipment materials each
            for (int i = 96; i <= 100; i++)
            {
                // The loop covers ids 96 through 100 inclusive, so five materials are granted. The
                // static record is fetched alongside the owned one because both panels redraw from
                // the pair.
                StMaterial stMaterial = LocalDataService.GetStMaterialById(i);
                DyMaterial dyMaterial = LocalDataService.GetDyMaterialByStId(i);

               

                // A null result means the player owns none of this material, so a new record
                // starts at 30 rather than adding to an existing count.
                if (dyMaterial == null)
                {
                    //If not owned, save to database
                    dyMaterial = new DyMaterial();
                    dyMaterial.st_id = i;
                    dyMaterial.num = 30;
                    LocalDataService.InsertDyMaterial(dyMaterial);
                }
                else
                {
                    
                    //If owned, update database
                    dyMaterial.num += 30;
                    LocalDataService.UpdateDyMaterial(dyMaterial);
                }
                //Update UI
                UIManager.uiPanelDic[4].GetComponent<EquipmentUIManager>().UpdateMaterialUI(stMaterial, dyMaterial);
                // Both panels are reached through fixed keys in uiPanelDic, 4 for equipment and 6
                // for store, so those panels must already be registered when the callback runs.
                UIManager.uiPanelDic[6].GetComponent<StoreUIManager>().UpdateMaterial(stMaterial, dyMaterial);
            }
            //After purchase, close DiamondPopup
            Close();
        });
    }
}
