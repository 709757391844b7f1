using UnityEngine;
/// <summary>
/// Ammunition stock of one gun. The id is the StGun id, not a row of its own.
/// </summary>
[Table(tableName=TableName.dy_bullet, database=DataBaseName.dynamicdb)]
public class DyBullet {
	
	public DyBullet(){}
	[Column(columnName="id",columnType=ColumnType.INTEGER,PrimaryKey=true)]
	public int id {get; set;}
	[Column(columnName="count",columnType=ColumnType.INTEGER)]
	public int count {get; set;}
}
