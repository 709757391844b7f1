using UnityEngine;
/// <summary>
/// Whether a map's three-star reward has been taken, keyed by the map id.
/// </summary>
[Table(tableName=TableName.dy_chapterreward, database=DataBaseName.dynamicdb)]
public class DyChapterReward {
	
	public DyChapterReward(){}
	[Column(columnName="id",columnType=ColumnType.INTEGER,PrimaryKey=true)]
	public int id {get; set;}
	/// <summary>
	/// Stored as REAL and mapped to bool, like the PlayerInfo flags.
	/// </summary>
	[Column(columnName="gain",columnType=ColumnType.REAL)]
	public bool gain {get; set;}
}
