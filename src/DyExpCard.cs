using UnityEngine;
/// <summary>
/// Owned count of one static experience card, found by st_id.
/// </summary>
[Table(tableName=TableName.dy_expcard, database=DataBaseName.dynamicdb)]
public class DyExpCard {
	
	public DyExpCard(){}
	[Column(columnName="id",columnType=ColumnType.INTEGER,PrimaryKey=true)]
	public int id {get; set;}
	[Column(columnName="st_id",columnType=ColumnType.INTEGER)]
	public int st_id {get; set;}
	[Column(columnName="count",columnType=ColumnType.INTEGER)]
	public int count {get; set;}
}
