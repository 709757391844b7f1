using UnityEngine;
/// <summary>
/// Three-star reward of a map, keyed by the map id. The three lists are comma-separated and
/// line up entry by entry.
/// </summary>
[Table(tableName=TableName.st_chapterreward, database=DataBaseName.staticdb)]
public class StChapterReward {
	
	public StChapterReward(){}
	[Column(columnName="id",columnType=ColumnType.INTEGER,PrimaryKey=true)]
	public int id {get; set;}
	[Column(columnName="rewardtype",columnType=ColumnType.TEXT)]
	public string rewardtype {get; set;}
	[Column(columnName="rewardid",columnType=ColumnType.TEXT)]
	public string rewardid {get; set;}
	[Column(columnName="rewardcount",columnType=ColumnType.TEXT)]
	public string rewardcount {get; set;}
	[Column(columnName="st_chapterid",columnType=ColumnType.INTEGER)]
	public int st_chapterid {get; set;}
}
