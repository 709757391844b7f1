using UnityEngine;
/// <summary>
/// Equipment shown for a slot: ids (slot-1)*3+1 to +3 are its tiers at level 0, 1 to 5 and
/// above 5.
/// </summary>
[Table(tableName=TableName.st_equipment, database=DataBaseName.staticdb)]
public class StEquipment {
	
	public StEquipment(){}
	[Column(columnName="id",columnType=ColumnType.INTEGER,PrimaryKey=true)]
	public int id {get; set;}
	[Column(columnName="name_cn",columnType=ColumnType.TEXT)]
	public string name_cn {get; set;}
	[Column(columnName="part",columnType=ColumnType.INTEGER)]
	public int part {get; set;}
	[Column(columnName="partType",columnType=ColumnType.TEXT)]
	public string partType {get; set;}
	[Column(columnName="quality",columnType=ColumnType.INTEGER)]
	public int quality {get; set;}
	[Column(columnName="qualityType",columnType=ColumnType.TEXT)]
	public string qualityType {get; set;}
	/// <summary>
	/// Comma-separated names of the one or two values Tools.CalcEquipmentProperty gives.
	/// </summary>
	[Column(columnName="propertyType",columnType=ColumnType.TEXT)]
	public string propertyType {get; set;}
}
