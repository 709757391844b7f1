using UnityEngine;
/// <summary>
/// Whether a dialogue line has been shown, found by st_id.
/// </summary>
[Table(tableName=TableName.dy_talking, database=DataBaseName.dynamicdb)]
public class DyTalking {
	
	public DyTalking(){}
	[Column(columnName="id",columnType=ColumnType.INTEGER,PrimaryKey=true)]
	public int id {get; set;}
	[Column(columnName="st_id",columnType=ColumnType.INTEGER)]
	public int st_id {get; set;}
	/// <summary>
	/// Stored as REAL and mapped to bool, like the PlayerInfo flags.
	/// </summary>
	[Column(columnName="shown",columnType=ColumnType.REAL)]
	public bool shown {get; set;}
}
