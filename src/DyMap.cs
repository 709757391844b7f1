/*
 * Maps a dy_map row in the dynamic database: an id primary key plus integer values for the
 * star_normal, star_hard and star_hell columns.
 */
using UnityEngine;

[Table (tableName = TableName.dy_map, database = DataBaseName.dynamicdb)]
public class DyMap {
	
	public DyMap(){}
	[Column(columnName="id",columnType=ColumnType.INTEGER, PrimaryKey=true)]
	public int id { get;set;}
	[Column(columnName="star_normal",columnType=ColumnType.INTEGER)]
	public int star_normal { get;set;}
	[Column(columnName="star_hard",columnType=ColumnType.INTEGER)]
	public int star_hard { get;set;}
	[Column(columnName="star_hell",columnType=ColumnType.INTEGER)]
	public int star_hell { get;set;}
}
