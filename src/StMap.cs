/*
 * Maps a st_map row in the static database describing one map: its chapter, enemy ratios, boss and
 * turret numbers, goal texts, drops, rewards, star conditions, and light, sky and fog settings.
 * Most properties are plain column mappings. gameType alone has no Column attribute and is derived
 * from the type column each time it is read.
 */
using UnityEngine;
[Table(tableName=TableName.st_map,database=DataBaseName.staticdb)]
public class StMap {

	public StMap() {
	}
	[Column(columnName="id",columnType=ColumnType.INTEGER,PrimaryKey=true)]
	public int id {get; set;}
	/// <summary>
	/// chapterId groups maps by chapter, and each map row also carries the chapter's name in both
	/// languages.
	/// </summary>
	[Column(columnName="chapterId",columnType=ColumnType.INTEGER)]
    public int chapterId { get; set; }
    [Column(columnName = "chapterName_cn", columnType = ColumnType.TEXT)]
    public string chapterName_cn { get; set; }
    [Column(columnName = "chapterName_en", columnType = ColumnType.TEXT)]
	public string chapterName_en {get; set;}
	[Column(columnName="enemyType",columnType=ColumnType.TEXT)]
	public string enemyType {get; set;}
	/// <summary>
	/// Enemy attack, hp, defense and dodge each have their own REAL ratio column.
	/// </summary>
	[Column(columnName="enemyAttackRatio",columnType=ColumnType.REAL)]
	public float enemyAttackRatio {get; set;}
	[Column(columnName="enemyHpRatio",columnType=ColumnType.REAL)]
	public float enemyHpRatio {get; set;}
	[Column(columnName="enemyDefenseRatio",columnType=ColumnType.REAL)]
	public float enemyDefenseRatio {get; set;}
	[Column(columnName="enemyDodgeRatio",columnType=ColumnType.REAL)]
	public float enemyDodgeRatio {get; set;}
	[Column(columnName="bossID",columnType=ColumnType.INTEGER)]
	public int bossID {get; set;}
	[Column(columnName="bossAttack",columnType=ColumnType.INTEGER)]
	public int bossAttack {get; set;}
	[Column(columnName="bossHp",columnType=ColumnType.INTEGER)]
	public int bossHp {get; set;}
	[Column(columnName="bossName_cn",columnType=ColumnType.TEXT)]
	public string bossName_cn { get; set; }
	[Column(columnName = "bossName_en", columnType = ColumnType.TEXT)]
	public string bossName_en { get; set; }
	[Column(columnName="turretAttack",columnType=ColumnType.INTEGER)]
	public int turretAttack {get; set;}
	[Column(columnName="turretHp",columnType=ColumnType.INTEGER)]
	public int turretHp {get; set;}
	[Column(columnName="target_cn",columnType=ColumnType.TEXT)]
	public string target_cn {get; set;}
	[Column(columnName="target_en",columnType=ColumnType.TEXT)]
	public string target_en { get; set; }
    [Column(columnName = "mission", columnType = ColumnType.TEXT)]
    public string mission { get; set; }

	[Column(columnName="type",columnType=ColumnType.TEXT)]
	public string type {get; set;}
	/// <summary>
	/// Parses the type string with System.Enum.Parse on every read, so a type that matches no
	/// Game_Type_Enum member, or a null type, throws when gameType is read. The empty setter
	/// discards any value assigned to it, so changing the game type means setting type instead.
	/// </summary>
	public Game_Type_Enum gameType{
		get{
			return (Game_Type_Enum)System.Enum.Parse(typeof(Game_Type_Enum),type);
		}
		set{}
	}
	[Column(columnName="drop1",columnType=ColumnType.TEXT)]
	public string drop1 {get; set;}
	[Column(columnName="drop2",columnType=ColumnType.TEXT)]
	public string drop2 {get; set;}
	[Column(columnName="drop3",columnType=ColumnType.TEXT)]
	public string drop3 {get; set;}
	[Column(columnName="drop4",columnType=ColumnType.TEXT)]
	public string drop4 {get; set;}
	/// <summary>
	/// Enemy drop values form a grid of two by three: drops 1 and 2 each have C, B and A suffixed
	/// REAL columns. These sit beside the four TEXT columns drop1 to drop4 above.
	/// </summary>
	[Column(columnName="enemyDrop1C",columnType=ColumnType.REAL)]
	public float enemyDrop1C {get; set;}
	[Column(columnName="enemyDrop1B",columnType=ColumnType.REAL)]
	public float enemyDrop1B {get; set;}
	[Column(columnName="enemyDrop1A",columnType=ColumnType.REAL)]
	public float enemyDrop1A {get; set;}
	[Column(columnName="enemyDrop2C",columnType=ColumnType.REAL)]
	public float enemyDrop2C {get; set;}
	[Column(columnName="enemyDrop2B",columnType=ColumnType.REAL)]
	public float enemyDrop2B {get; set;}
	[Column(columnName="enemyDrop2A",columnType=ColumnType.REAL)]
	public float enemyDrop2A {get; set;}
	[Column(columnName="coin",columnType=ColumnType.INTEGER)]
	public int coin {get; set;}
	[Column(columnName="exp",columnType=ColumnType.INTEGER)]
	public int exp {get; set;}
	[Column(columnName="fightpoint",columnType=ColumnType.INTEGER)]
    public int fightpoint { get; set; }
	/// <summary>
	/// star1 is TEXT while star2 and star3 are INTEGER, so the three star conditions are not read
	/// the same way.
	/// </summary>
	[Column(columnName="star1",columnType=ColumnType.TEXT)]
    public string star1 { get; set; }
    [Column(columnName="star2",columnType=ColumnType.INTEGER)]
    public int star2 { get; set; }
    [Column(columnName="star3",columnType=ColumnType.INTEGER)]
    public int star3 { get; set; }
    /// <summary>
    /// color, rotation, skybox and fogcolor are TEXT, while intensity and the two fog distances are
    /// REAL. The text values are kept unparsed here.
    /// </summary>
    [Column(columnName="color",columnType=ColumnType.TEXT)]
	public string color {get; set;}
	[Column(columnName="intensity",columnType=ColumnType.REAL)]
	public float intensity {get; set;}
	[Column(columnName="rotation",columnType=ColumnType.TEXT)]
	public string rotation {get; set;}
	[Column(columnName="skybox",columnType=ColumnType.TEXT)]
	public string skybox {get; set;}
	[Column(columnName="fogcolor",columnType=ColumnType.TEXT)]
	public string fogcolor {get; set;}
	[Column(columnName="fogstartdistance",columnType=ColumnType.REAL)]
	public float fogstartdistance {get; set;}
	[Column(columnName="fogenddistance",columnType=ColumnType.REAL)]
	public float fogenddistance {get; set;}
}
