/*
 * Gives the rest of the game one static entry point per table for reading and writing rows in the
 * dynamic and static databases. Each method forwards to a generic LocalDataDAO call, with the
 * entity type as its type argument. Reads come back as the DAO's arrays or single objects, or
 * copied into a new List. Writes take one object and wrap it in a one-element array. The class
 * keeps no state of its own, so its methods have no required call order.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The class derives from MonoBehaviour, yet every member is static, so none of these calls needs
/// an attached component.
/// </summary>
public class LocalDataService : MonoBehaviour {
	/// <summary>
	/// The key is fixed at 1, so every call asks for the same PlayerInfo row.
	/// </summary>
	public static PlayerInfo GetPlayerInfo(){
		return LocalDataDAO.GetObjectInfoById<PlayerInfo>(1);
	}

	public static void UpdatePlayerInfo (PlayerInfo playerInfo)
	{
		// The object is wrapped in a one-element array because the DAO's update takes a batch.
		// Every Update, Insert and Delete method below follows the same pattern.
		LocalDataDAO.UpdateObjectsById<PlayerInfo>(new PlayerInfo[] {playerInfo} );
	}
	#region StGunController
	public static StGun GetStGunById(int id)
	{
		return LocalDataDAO.GetObjectInfoById<StGun>(id);
	}
	public static List<StGun> GetStGunsByType(int type)
	{
		// The literal "gun" is the column name declared on StGun.gun, so the two have to change
		// together. The array is copied into a new List, and a null array from the DAO would make
		// the List constructor throw.
		return new List<StGun>(LocalDataDAO.GetObjectInfosByFieldName<StGun>("gun", type));
	}
	public static List<StGun> GetStGunsByQuality(int quality)
	{
		return new List<StGun>(LocalDataDAO.GetObjectInfosByFieldName<StGun>("quality", quality));
	}
	public static List<StGun> GetStGunsByTypeAndQuality(int type, int quality)
	{
		return new List<StGun>(LocalDataDAO.GetObjectInfosByFieldNames<StGun>("gun", type, "quality", quality));
	}
	#endregion
	#region StGun
	public static StGun[] GetAllStGuns()
	{
		return LocalDataDAO.GetAllObjects<StGun>();
	}

	#endregion

	#region DygunInfoController

	public static DyGun[] GetAllDyGuns()
	{
		return LocalDataDAO.GetAllObjects<DyGun>();
	}

	public static DyGun GetDyGunById (int id)
	{
		return LocalDataDAO.GetObjectInfoById<DyGun> (id);
	}

	/// <summary>
	/// LocalDataDAO.GetLastDyGun decides which row counts as the last one. It takes the entity type
	/// as a type argument, which lets InsertDyMaterial reuse it for DyMaterial.
	/// </summary>
	public static DyGun GetLastDyGun()
	{
		return LocalDataDAO.GetLastDyGun<DyGun>();
	}

	public static void UpdateDyGun (DyGun dyGun)
	{
		LocalDataDAO.UpdateObjectsById<DyGun> (new DyGun[] { dyGun });
	}

	public static void InsertDyGun (DyGun dyGun)
	{
		LocalDataDAO.InsertObjects<DyGun> (new DyGun[] { dyGun });
	}

	#endregion
	#region DyRole

	public static DyRole GetDyRoleByStId(int stId)
	{
		return LocalDataDAO.GetDyRoleByStId<DyRole>(stId);
	}

	public static DyRole[] GetAllDyRoles()
	{
		return LocalDataDAO.GetAllObjects<DyRole>();
	}

	public static void UpdateDyRole(DyRole dyRole)
	{
		LocalDataDAO.UpdateObjectsById<DyRole> (new DyRole[] { dyRole });
	}
	#endregion
		#region StMap
	public static StMap GetStMapById(int id)
	{
		return LocalDataDAO.GetObjectInfoById<StMap>(id);
	}
	public static StMap[] GetAllStMaps(){
		return LocalDataDAO.GetAllObjects<StMap>();
	}
	#endregion
	#region DyMap

	public static DyMap[] GetAllDyMaps()
	{
		return LocalDataDAO.GetAllObjects<DyMap>();
	}

	public static DyMap GetDyMapById(int id)
	{
		return LocalDataDAO.GetObjectInfoById<DyMap>(id);
	}
	/// <summary>
	/// Takes a chapter id, which is a column on StMap but not on DyMap. DyMap has only id and star
	/// columns, so this cannot be a plain filter on DyMap's own fields.
	/// </summary>
	public static DyMap[] GetDyMapsByChapterId(int chapterId) {
		return LocalDataDAO.GetDyMapsByChapterId<DyMap>(chapterId);
	}
	public static DyMap GetLastDyMap()
	{
		return LocalDataDAO.GetLastDyMap<DyMap>();
	}

	public static void UpdateDyMap (DyMap dyMap)
	{
		LocalDataDAO.UpdateObjectsById<DyMap> (new DyMap[] { dyMap });
	}
	
	public static void InsertDyMap (DyMap dyMap)
	{
		LocalDataDAO.InsertObjects<DyMap> (new DyMap[] { dyMap });
	}
	#endregion
	#region StChapterReward
	public static StChapterReward GetStChapterRewardById(int id)
	{
		return LocalDataDAO.GetObjectInfoById<StChapterReward>(id);
	}

	public static DyChapterReward GetDyChapterRewardById(int id)
	{
		return LocalDataDAO.GetObjectInfoById<DyChapterReward>(id);
	}
	public static void UpdateDyChapterReward(DyChapterReward dyChapterReward)
	{
		LocalDataDAO.UpdateObjectsById<DyChapterReward>(new DyChapterReward[] { dyChapterReward });
	}
	#endregion
	#region StUpgrade
	public static StUpgrade GetStUpgrade(int equipmentId, int level){
		return LocalDataDAO.GetStUpgrade<StUpgrade> (equipmentId, level);
	}
	#endregion

	#region StequipmentController
	public static StEquipment GetStEquipmentById(int id)
	{
		return LocalDataDAO.GetObjectInfoById<StEquipment>(id);
	}
	#endregion

	#region StMaterialController
	public static StMaterial GetStMaterialById(int id)
	{
		return LocalDataDAO.GetObjectInfoById<StMaterial>(id);
	}
	#endregion

	#region DyMaterialController

	public static DyMaterial GetDyMaterialByStId(int id)
	{
		// Matches on the st_id column rather than on id. If several rows share an st_id, the DAO
		// decides which single one is returned.
		return LocalDataDAO.GetObjectInfoByFieldName<DyMaterial>("st_id",id);
	}

	public static DyMaterial[] GetAllDyMaterials()
	{
		return LocalDataDAO.GetAllObjects<DyMaterial>();
	}

	public static List<DyMaterial> GetWeaponDyMaterials() {

		return new List<DyMaterial>(LocalDataDAO.GetWeaponDyMaterials<DyMaterial>());
	}
	public static List<StMaterial> GetStMaterialByPart (int Part)
	{
		return new List<StMaterial>(LocalDataDAO.GetStMaterialByPart<StMaterial> (Part));
	}
	public static void UpdateDyMaterial (DyMaterial dyMaterial)
	{
		LocalDataDAO.UpdateObjectsById<DyMaterial> (new DyMaterial[] { dyMaterial });
	}
	
	public static void InsertDyMaterial (DyMaterial dyMaterial)
	{
		LocalDataDAO.InsertObjects<DyMaterial> (new DyMaterial[] { dyMaterial });
		// The id is read back through the generic GetLastDyGun with DyMaterial as the type
		// argument and copied onto the passed object, so later UpdateDyMaterial or
		// DeleteDyMaterial calls on that object carry an id. The read comes after the insert so
		// that the queried table already holds the new row.
		dyMaterial.id = LocalDataDAO.GetLastDyGun<DyMaterial> ().id;
	}

	public static void DeleteDyMaterial (DyMaterial dyMaterial)
	{
		LocalDataDAO.DeleteObjectsById<DyMaterial> (new DyMaterial[] { dyMaterial });
	}
	#endregion

	#region DyPurchase
	public static DyPurchase[] GetAllDyPurchases()
	{
		return LocalDataDAO.GetAllObjects<DyPurchase>();
	}
	public static void UpdateDyPurchase(DyPurchase dyPurchase)
	{
		LocalDataDAO.UpdateObjectsById<DyPurchase> (new DyPurchase[] { dyPurchase });
	}
	#endregion
	#region StEnemy
	public static StEnemy GetStEnemy(int id){
		return LocalDataDAO.GetObjectInfoById<StEnemy>(id);
	}
	#endregion
	
	#region ExpCardController
	public static StExpCard GetStExpCardById(int id)
	{
		return LocalDataDAO.GetObjectInfoById<StExpCard>(id);
	}
	#endregion
	#region DyExpCard

	public static DyExpCard GetDyExpCardByStId(int id)
	{
		return LocalDataDAO.GetObjectInfoByFieldName<DyExpCard>("st_id",id);
	}

	public static DyExpCard[] GetAllDyExpCards()
	{ 
		return LocalDataDAO.GetAllObjects<DyExpCard>();
	}
	
	/// <summary>
	/// Unlike InsertDyMaterial, this method leaves the passed object's id unchanged, as do the
	/// other insert methods.
	/// </summary>
	public static void InsertDyExpCar (DyExpCard dyExpCard)
	{
		LocalDataDAO.InsertObjects<DyExpCard> (new DyExpCard[] { dyExpCard });
	}

	public static void UpdateDyExpCard (DyExpCard dyExpCard)
	{
		LocalDataDAO.UpdateObjectsById<DyExpCard> (new DyExpCard[] { dyExpCard });
	}

	public static void DeleteDyExpCard (DyExpCard dyExpCard)
	{
		LocalDataDAO.DeleteObjectsById<DyExpCard> (new DyExpCard[] { dyExpCard });
	}
	#endregion
	#region StTalkingController
	public static List<StTalking> GetStTalkingsByMapIdAndPosition(int mapId, int position)
	{
		return new List<StTalking>(LocalDataDAO.GetObjectInfosByFieldNames<StTalking>("mapId", mapId, "position", position));
	}
	public static List<StTalking> GetStTalkingsByMapIds(int from, int to) 
	{
		// Takes a from and to map id. The range test itself, including whether the two ends count,
		// happens inside the DAO method.
		return new List<StTalking>(LocalDataDAO.GetStTalkingsByMapIds<StTalking>(from, to));
	}
	#endregion
	#region dy_talking
	public static DyTalking GetDyTalkingByStId(int st_id)
	{
		return LocalDataDAO.GetObjectInfoByFieldName<DyTalking>("st_id",st_id);
	}

	public static void UpdateDyTalking(DyTalking dyTalking)
	{
		LocalDataDAO.UpdateObjectsById<DyTalking> (new DyTalking[] { dyTalking });
	}

	public static void InsertDyTalking(DyTalking dyTalking)
	{
		LocalDataDAO.InsertObjects<DyTalking>(new DyTalking[] { dyTalking });
	}

	#endregion
		#region DyBulletController
	public static DyBullet GetDyBulletById(int id)
	{
		return LocalDataDAO.GetObjectInfoById<DyBullet>(id);
	}
	public static List<DyBullet> GetAllDyBullets() {
		return new List<DyBullet>(LocalDataDAO.GetAllObjects<DyBullet>());
	}

	public static void UpdateDyBullet(DyBullet dyBullet){
		LocalDataDAO.UpdateObjectsById<DyBullet> (new DyBullet[] { dyBullet });
	}

	public static void InsertDyBullet(DyBullet dyBullet){
		LocalDataDAO.InsertObjects<DyBullet> (new DyBullet[] { dyBullet });
	}
	#endregion
}
