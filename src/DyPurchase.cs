using UnityEngine;
/// <summary>
/// One shop item. Its place in the table is its button: 1 to 3 for coins, 4 to 8 for diamonds,
/// 9 to 16 for weapon pieces; count 0 means sold out.
/// </summary>
[Table(tableName=TableName.dy_purchase, database=DataBaseName.dynamicdb)]
public class DyPurchase {
	
	public DyPurchase(){}
	[Column(columnName="id",columnType=ColumnType.INTEGER,PrimaryKey=true)]
	public int id {get; set;}
	[Column(columnName="gun_id",columnType=ColumnType.INTEGER)]
	public int gun_id {get; set;}
	[Column(columnName="price",columnType=ColumnType.INTEGER)]
	public int price {get; set;}
	[Column(columnName="count",columnType=ColumnType.INTEGER)]
	public int count {get; set;}
	[Column(columnName="type",columnType=ColumnType.INTEGER)]
	public int type {get; set;}
}
