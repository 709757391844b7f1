/*
 * Maps a st_gun row in the static database: a gun model's names and descriptions in two languages,
 * its type and quality, its base stat values, and its damage and critical bonuses for each
 * movement suffix. LocalDataService reads these rows by id, all at once, or filtered on the gun
 * and quality columns.
 */
using UnityEngine;
/// <summary>
/// Static gun.
/// </summary>
[Table(tableName=TableName.st_gun, database=DataBaseName.staticdb)]
public class StGun {
	
	public StGun(){}
	[Column(columnName="id",columnType=ColumnType.INTEGER,PrimaryKey=true)]
	public int id {get; set;}
	/// <summary>
	/// Text comes in pairs with _cn and _en suffixes, both here and for the descriptions at the
	/// end, so each language has its own column.
	/// </summary>
	[Column(columnName="name_cn",columnType=ColumnType.TEXT)]
	public string name_cn {get; set;}
	[Column(columnName="name_en",columnType=ColumnType.TEXT)]
	public string name_en {get; set;}
	/// <summary>
	/// gun and quality are the INTEGER columns that LocalDataService filters on through the literal
	/// names "gun" and "quality". The gunType and qualityType columns next to them are separate
	/// TEXT columns.
	/// </summary>
	[Column(columnName="gun",columnType=ColumnType.INTEGER)]
	public int gun {get; set;}
	[Column(columnName="gunType",columnType=ColumnType.TEXT)]
	public string gunType {get; set;}
	[Column(columnName="quality",columnType=ColumnType.INTEGER)]
	public int quality {get; set;}
	[Column(columnName="qualityType",columnType=ColumnType.TEXT)]
	public string qualityType {get; set;}
	/// <summary>
	/// The stats from attackdamage through stability are TEXT columns held as strings, unlike the
	/// float and int fields with the same names on DyGun. This class does no parsing, so any reader
	/// has to convert these values itself.
	/// </summary>
	[Column(columnName="attackdamage",columnType=ColumnType.TEXT)]
	public string attackdamage {get; set;}
	[Column(columnName="hitrating",columnType=ColumnType.TEXT)]
	public string hitrating {get; set;}
	[Column(columnName="lethality",columnType=ColumnType.TEXT)]
	public string lethality {get; set;}
	[Column(columnName="criticalstrike",columnType=ColumnType.TEXT)]
	public string criticalstrike {get; set;}
	[Column(columnName="criticalstrikedamage",columnType=ColumnType.TEXT)]
	public string criticalstrikedamage {get; set;}
	[Column(columnName="bulletcount",columnType=ColumnType.TEXT)]
	public string bulletcount {get; set;}
	[Column(columnName="reloadtime",columnType=ColumnType.TEXT)]
	public string reloadtime {get; set;}
	[Column(columnName="stability",columnType=ColumnType.TEXT)]
	public string stability {get; set;}
	[Column(columnName="power",columnType=ColumnType.REAL)]
	public float power {get; set;}
	[Column(columnName="collidersize",columnType=ColumnType.REAL)]
	public float collidersize {get; set;}
	[Column(columnName="movementspeed",columnType=ColumnType.REAL)]
	public float movementspeed {get; set;}
	[Column(columnName="attackingmovementspeed",columnType=ColumnType.REAL)]
	public float attackingmovementspeed {get; set;}
	/// <summary>
	/// attackspeed and range are REAL here, matching the float type that DyGun gives its fields of
	/// the same names.
	/// </summary>
	[Column(columnName="attackspeed",columnType=ColumnType.REAL)]
	public float attackspeed {get; set;}
	[Column(columnName="range",columnType=ColumnType.REAL)]
	public float range {get; set;}
	/// <summary>
	/// Damage bonus and critical strike bonus each come as five REAL columns, one for each suffix:
	/// normal, forward, backward, jump and squat.
	/// </summary>
	[Column(columnName="attackdamagebonus_normal",columnType=ColumnType.REAL)]
	public float attackdamagebonus_normal {get; set;}
	[Column(columnName="attackdamagebonus_forward",columnType=ColumnType.REAL)]
	public float attackdamagebonus_forward {get; set;}
	[Column(columnName="attackdamagebonus_backward",columnType=ColumnType.REAL)]
	public float attackdamagebonus_backward {get; set;}
	[Column(columnName="attackdamagebonus_jump",columnType=ColumnType.REAL)]
	public float attackdamagebonus_jump {get; set;}
	[Column(columnName="attackdamagebonus_squat",columnType=ColumnType.REAL)]
	public float attackdamagebonus_squat {get; set;}
	[Column(columnName="criticalstrikebonus_normal",columnType=ColumnType.REAL)]
	public float criticalstrikebonus_normal {get; set;}
	[Column(columnName="criticalstrikebonus_forward",columnType=ColumnType.REAL)]
	public float criticalstrikebonus_forward {get; set;}
	[Column(columnName="criticalstrikebonus_backward",columnType=ColumnType.REAL)]
	public float criticalstrikebonus_backward {get; set;}
	[Column(columnName="criticalstrikebonus_jump",columnType=ColumnType.REAL)]
	public float criticalstrikebonus_jump {get; set;}
	[Column(columnName="criticalstrikebonus_squat",columnType=ColumnType.REAL)]
	public float criticalstrikebonus_squat {get; set;}
	[Column(columnName="perbulletcount",columnType=ColumnType.INTEGER)]
	public int perbulletcount {get; set;}
	[Column(columnName="description_cn",columnType=ColumnType.TEXT)]
	public string description_cn {get; set;}
	[Column(columnName="description_en",columnType=ColumnType.TEXT)]
	public string description_en{ get; set; }

}
