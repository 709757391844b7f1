using UnityEngine;
/// <summary>
/// One dialogue line. position says when it plays: 1 at the level start, 2 at a trigger in the
/// level, 3 before the boss, 4 after the win, 5 at the terminal.
/// </summary>
[Table(tableName=TableName.st_talking, database=DataBaseName.staticdb)]
public class StTalking {
	
	public StTalking(){}
	[Column(columnName="id",columnType=ColumnType.INTEGER,PrimaryKey=true)]
	public int id {get; set;}
	[Column(columnName="name",columnType=ColumnType.TEXT)]
	public string name {get; set;}
	[Column(columnName="icon",columnType=ColumnType.TEXT)]
	public string icon {get; set;}
	[Column(columnName="content",columnType=ColumnType.TEXT)]
	public string content {get; set;}
	[Column(columnName="position",columnType=ColumnType.INTEGER)]
	public int position {get; set;}
	[Column(columnName="mapId",columnType=ColumnType.INTEGER)]
	public int mapId {get; set;}
}
