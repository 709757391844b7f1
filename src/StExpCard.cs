/*
 * One row of the st_expcard table in the static database, described by Table and Column
 * attributes: an integer id as the primary key, a text name, and integer quality, price and exp.
 */
using UnityEngine;
/// <summary>
/// Static experience card; map rewards name it by id + 100.
/// </summary>
[Table(tableName=TableName.st_expcard, database=DataBaseName.staticdb)]
public class StExpCard {
	
	public StExpCard(){}
	[Column(columnName="id",columnType=ColumnType.INTEGER,PrimaryKey=true)]
	public int id {get; set;}
	[Column(columnName="name",columnType=ColumnType.TEXT)]
	public string name {get; set;}
	[Column(columnName="quality",columnType=ColumnType.INTEGER)]
	public int quality {get; set;}
	[Column(columnName="price",columnType=ColumnType.INTEGER)]
	public int price {get; set;}
	[Column(columnName="exp",columnType=ColumnType.INTEGER)]
	public int exp {get; set;}
}
