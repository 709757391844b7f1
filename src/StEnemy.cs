/*
 * One row of the st_enemy table in the static database. Each public property carries a Column
 * attribute that gives its column name and storage type, and id is the primary key. Whole-number
 * stats (id, hp, build) are INTEGER and the fractional ones are REAL. enemyDropType is an enum
 * held as TEXT.
 */
using UnityEngine;
/// <summary>
/// Base stats of an enemy type; the map's ratios scale them.
/// </summary>
[Table(tableName=TableName.st_enemy, database=DataBaseName.staticdb)]
public class StEnemy {
	
	/// <summary>
	/// This parameterless constructor lets a row object be created first and have its properties
	/// filled afterwards.
	/// </summary>
	public StEnemy(){}
	[Column(columnName="id",columnType=ColumnType.INTEGER,PrimaryKey=true)]
	public int id {get; set;}
	[Column(columnName="hp",columnType=ColumnType.INTEGER)]
	public int hp {get; set;}
	[Column(columnName="attackdamage",columnType=ColumnType.REAL)]
	public float attackdamage {get; set;}
	[Column(columnName="defense",columnType=ColumnType.REAL)]
	public float defense {get; set;}
	[Column(columnName="dodge",columnType=ColumnType.REAL)]
	public float dodge {get; set;}
	[Column(columnName="attackspeed",columnType=ColumnType.REAL)]
	public float attackspeed {get; set;}
	[Column(columnName="movementspeed",columnType=ColumnType.REAL)]
	public float movementspeed {get; set;}
	[Column(columnName="warningdistanceX",columnType=ColumnType.REAL)]
	public float warningdistanceX {get; set;}
	[Column(columnName="warningdistanceY",columnType=ColumnType.REAL)]
	public float warningdistanceY {get; set;}
	[Column(columnName="attackdistance",columnType=ColumnType.REAL)]
	public float attackdistance {get; set;}
	[Column(columnName="deadtime",columnType=ColumnType.REAL)]
	public float deadtime {get; set;}
	[Column(columnName="build",columnType=ColumnType.INTEGER)]
	public int build {get; set;}
	/// <summary>
	/// Kept as the member's name; ValueTool turns the text back into the enum.
	/// </summary>
	[Column(columnName="enemyDropType",columnType=ColumnType.TEXT)]
	public Enemy_Drop_Type enemyDropType {get; set;}
}
