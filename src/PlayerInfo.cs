/*
 * Maps the playerinfo row in the dynamic database: currencies, profile text, login and sign-in
 * tracking, settings toggles, guide steps and VIP state. LocalDataService reads this row with key
 * 1 and writes it back through UpdatePlayerInfo.
 */
using UnityEngine;
[Table(tableName=TableName.playerinfo,database=DataBaseName.dynamicdb)]
public class PlayerInfo {

	public PlayerInfo() {
	}
	/// <summary>
	/// GetPlayerInfo asks for id 1, so the row it reads must carry that key.
	/// </summary>
	[Column(columnName="id",columnType=ColumnType.INTEGER,PrimaryKey=true)]
	public int id {get; set;}
	[Column(columnName="sp",columnType=ColumnType.INTEGER)]
	public int sp {get; set;}
	[Column(columnName="coin",columnType=ColumnType.INTEGER)]
	public int coin {get; set;}
	[Column(columnName="diamond",columnType=ColumnType.INTEGER)]
	public int diamond {get; set;}
	[Column(columnName="weaponpiece",columnType=ColumnType.INTEGER)]
	public int weaponpiece {get; set;}
	[Column(columnName="head",columnType=ColumnType.INTEGER)]
	public int head {get; set;}
	/// <summary>
	/// availableHeads is a single TEXT column, so whatever set of values it holds is packed into
	/// one string in a format chosen by the code that writes it.
	/// </summary>
	[Column(columnName="availableHeads",columnType=ColumnType.TEXT)]
	public string availableHeads {get; set;}
	[Column(columnName="teamname",columnType=ColumnType.TEXT)]
	public string teamname {get; set;}
	[Column(columnName="userid",columnType=ColumnType.TEXT)]
	public string userid {get; set;}
	[Column(columnName="totalFightPoint",columnType=ColumnType.INTEGER)]
	public int totalFightPoint {get; set;}
	/// <summary>
	/// The last login is kept as two integers, a day value and a year, rather than as one timestamp
	/// column.
	/// </summary>
	[Column(columnName="lastLoginDay",columnType=ColumnType.INTEGER)]
	public int lastLoginDay {get; set;}
	[Column(columnName="lastLoginYear",columnType=ColumnType.INTEGER)]
	public int lastLoginYear {get; set;}
	[Column(columnName="signDay",columnType=ColumnType.INTEGER)]
	public int signDay {get; set;}
	/// <summary>
	/// This flag and every other bool property below it are declared with ColumnType.REAL.
	/// </summary>
	[Column(columnName="isSignUped",columnType=ColumnType.REAL)]
	public bool isSignUped {get; set;}
	[Column(columnName="music",columnType=ColumnType.REAL)]
	public bool music {get; set;}
	[Column(columnName="sound",columnType=ColumnType.REAL)]
	public bool sound {get; set;}
	[Column(columnName="fog",columnType=ColumnType.REAL)]
	public bool fog {get; set;}
	[Column(columnName="shadow",columnType=ColumnType.REAL)]
	public bool shadow {get; set;}
	/// <summary>
	/// The restore time is stored as TEXT, while the remaining time beside it is an INTEGER, so the
	/// two values are read and written in different forms.
	/// </summary>
	[Column(columnName="lastRestoreSpTime",columnType=ColumnType.TEXT)]
	public string lastRestoreSpTime {get; set;}
	[Column(columnName="lastRestoreSpLeftTime",columnType=ColumnType.INTEGER)]
	public int lastRestoreSpLeftTime {get; set;}
	[Column(columnName="gameguidestep",columnType=ColumnType.INTEGER)]
	public int gameguidestep {get; set;}
	[Column(columnName="uiguidestep",columnType=ColumnType.INTEGER)]
	public int uiguidestep {get; set;}
	[Column(columnName="gift",columnType=ColumnType.REAL)]
	public bool gift {get; set;}
	[Column(columnName="vip",columnType=ColumnType.REAL)]
	public bool vip {get; set;}
	[Column(columnName="vipleftday",columnType=ColumnType.INTEGER)]
	public int vipleftday {get; set;}
	[Column(columnName="vipRewardGained",columnType=ColumnType.REAL)]
	public bool vipRewardGained {get; set;}
	[Column(columnName="language",columnType=ColumnType.TEXT)]
	public string language { get; set; }

}
