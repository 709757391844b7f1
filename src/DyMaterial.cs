using UnityEngine;
/// <summary>
/// Owned stock of one static material, found by st_id.
/// </summary>
[Table(tableName=TableName.dy_material, database=DataBaseName.dynamicdb)]
public class DyMaterial {
	
	public DyMaterial(){}
	[Column(columnName="id",columnType=ColumnType.INTEGER,PrimaryKey=true)]
	public int id {get; set;}
	[Column(columnName="st_id",columnType=ColumnType.INTEGER)]
	public int st_id {get; set;}
	[Column(columnName="num",columnType=ColumnType.INTEGER)]
	public int num {get; set;}
}
