/*
 * Maps one dy_gun row in the dynamic database to a gun instance's current stats, using the Table
 * attribute on the class and one Column attribute per property. LocalDataService's DyGun methods
 * pass these objects to LocalDataDAO to read them, insert them and update them.
 */
using UnityEngine;
/// <summary>
/// dynamic gun.
/// </summary>
[Table(tableName=TableName.dy_gun, database=DataBaseName.dynamicdb)]
public class DyGun  {
	
	public DyGun(){}
	/// <summary>
	/// This is the primary key. GetDyGunById passes its id argument to the DAO's by-id lookup for
	/// this table.
	/// </summary>
	[Column(columnName="id",columnType=ColumnType.INTEGER,PrimaryKey=true)]
	public int id {get; set;}
	[Column(columnName="stgun_id",columnType=ColumnType.INTEGER)]
	public int stgun_id {get; set;}
	[Column(columnName="name",columnType=ColumnType.TEXT)]
	public string name {get; set;}
	[Column(columnName="level",columnType=ColumnType.INTEGER)]
	public int level {get; set;}
	[Column(columnName="exp",columnType=ColumnType.INTEGER)]
	public int exp {get; set;}
	/// <summary>
	/// From here down, the combat stats are REAL columns held as float, except bulletcount, which
	/// is an INTEGER column held as int.
	/// </summary>
	[Column(columnName="attackdamage",columnType=ColumnType.REAL)]
	public float attackdamage {get; set;}
	[Column(columnName="hitrating",columnType=ColumnType.REAL)]
	public float hitrating {get; set;}
	[Column(columnName="criticalstrike",columnType=ColumnType.REAL)]
	public float criticalstrike {get; set;}
	[Column(columnName="criticalstrikedamage",columnType=ColumnType.REAL)]
	public float criticalstrikedamage {get; set;}
	[Column(columnName="lethality",columnType=ColumnType.REAL)]
	public float lethality {get; set;}
	[Column(columnName="attackspeed",columnType=ColumnType.REAL)]
	public float attackspeed {get; set;}
	[Column(columnName="bulletcount",columnType=ColumnType.INTEGER)]
	public int bulletcount {get; set;}
	[Column(columnName="reloadtime",columnType=ColumnType.REAL)]
	public float reloadtime {get; set;}
	[Column(columnName="stability",columnType=ColumnType.REAL)]
	public float stability {get; set;}
	[Column(columnName="range",columnType=ColumnType.REAL)]
	public float range { get; set; }
}
