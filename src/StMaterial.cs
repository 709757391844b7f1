using UnityEngine;
/// <summary>
/// Static gun part or upgrade material. Ids 1 to 90 are the parts of the five gun slots in
/// three quality bands of 30; 91 to 100 are the equipment upgrade materials.
/// </summary>
[Table(tableName=TableName.st_material, database=DataBaseName.staticdb)]
public class StMaterial {
	
	public StMaterial(){}
	[Column(columnName="id",columnType=ColumnType.INTEGER,PrimaryKey=true)]
	public int id {get; set;}
	[Column(columnName="name_cn",columnType=ColumnType.TEXT)]
	public string name_cn {get; set;}
	/// <summary>
	/// Gun slot 1 to 5, in the order of ComposeUIManager's part lists.
	/// </summary>
	[Column(columnName="part",columnType=ColumnType.INTEGER)]
	public int part {get; set;}
	[Column(columnName="partType",columnType=ColumnType.TEXT)]
	public string partType {get; set;}
	[Column(columnName="quality",columnType=ColumnType.INTEGER)]
	public int quality {get; set;}
	[Column(columnName="qualityType",columnType=ColumnType.TEXT)]
	public string qualityType {get; set;}
	/// <summary>
	/// The kind of gun the part leans to, 1 to 6 like StGun.gun.
	/// </summary>
	[Column(columnName="prefix",columnType=ColumnType.INTEGER)]
	public int prefix {get; set;}
	/// <summary>
	/// Cast to Material_Quality_Enum for the drop frame colour.
	/// </summary>
	[Column(columnName="materialQuality",columnType=ColumnType.INTEGER)]
	public int materialQuality {get; set;}
}
