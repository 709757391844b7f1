/*
 * Maps classes tagged with TableAttribute and ColumnAttribute onto rows of local databases. Each
 * query reads the table and database from T's TableAttribute and formats a SQL string, escaping
 * values through SqlValue. It runs the string with LocalDataBase.GetDatabase(...).ExecuteQuery and
 * turns the row dictionaries into T or T[] with ValueTool.PraseLocalToClass. Writes build insert,
 * update or delete scripts from the Column properties and run them with BatchExecuteScript. Many
 * lookups first call GetPrimaryKeyForSQL and return null or default when T has no primary-key
 * column; the class keeps no state and reflects over T on every call.
 */
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System;
using UnityEngine;
using System.Reflection;


/// <summary>
/// Every generic method needs T to carry a TableAttribute, since tableAttr is dereferenced without
/// a check.
/// </summary>
public static class LocalDataDAO
{
    /// <summary>
    /// Looks up one row by primary key: column[0] is the key's column name and the id is quoted and
    /// escaped, so id 7 gives where &lt;key&gt; = '7'. If several rows match only the first is
    /// mapped; if none match, default(T) is returned.
    /// </summary>
    public static T GetObjectInfoById<T>(object id)
    {
		TableAttribute tableAttr = Attribute.GetCustomAttribute(typeof(T), typeof(TableAttribute)) as TableAttribute;

		// Besides supplying the key column, this call is the guard: a type with no PrimaryKey
		// column returns before any query runs.
		string[] column = GetPrimaryKeyForSQL<T>();
		if(column == null)
			return default(T);
			
        string sql = string.Format("select * from {0} where {1} = '{2}'", tableAttr.tableName, column[0], SqlValue(id));

        var dbData = GetDBData(sql, tableAttr.database).FirstOrDefault();
        return dbData == null ? default(T) : ValueTool.PraseLocalToClass<T>(dbData);
    }

	/// <summary>
	/// Single-row lookup on a caller-chosen column: filedName goes into the SQL as given and must
	/// name a column, while only filedValue is escaped. The primary-key check only gates the call;
	/// the key itself is not used in the query.
	/// </summary>
	public static T GetObjectInfoByFieldName<T>(object filedName, object filedValue)
	{
		TableAttribute tableAttr = Attribute.GetCustomAttribute(typeof(T), typeof(TableAttribute)) as TableAttribute;

		string[] column = GetPrimaryKeyForSQL<T>();
		if(column == null)
			return default(T);
			
		string sql = string.Format("select * from {0} where {1} = '{2}'", tableAttr.tableName, filedName, SqlValue(filedValue));

		var dbData = GetDBData(sql, tableAttr.database).FirstOrDefault();
		return dbData == null ? default(T) : ValueTool.PraseLocalToClass<T>(dbData);
	}

	/// <summary>
	/// Returns every matching row, mapped to T[] in one call to PraseLocalToClass&lt;T[]&gt;.
	/// </summary>
	public static T[] GetObjectInfosByFieldName<T>(object filedName, object filedValue)
	{
		TableAttribute tableAttr = Attribute.GetCustomAttribute(typeof(T), typeof(TableAttribute)) as TableAttribute;

		string[] column = GetPrimaryKeyForSQL<T>();
		if(column == null)
			return null;

		string sql = string.Format("select * from {0} where {1} = '{2}'", tableAttr.tableName, filedName, SqlValue(filedValue));


		
		var dbDats = GetDBData(sql, tableAttr.database);
		if(dbDats == null)
			return null;
		return ValueTool.PraseLocalToClass<T[]>(dbDats);
	}

	/// <summary>
	/// Two equality conditions joined with and; both names are inserted as given, both values
	/// escaped.
	/// </summary>
	public static T[] GetObjectInfosByFieldNames<T>(object filedName1, object filedValue1, object filedName2, object filedValue2)
	{
		TableAttribute tableAttr = Attribute.GetCustomAttribute(typeof(T), typeof(TableAttribute)) as TableAttribute;

		string[] column = GetPrimaryKeyForSQL<T>();
		if(column == null)
			return null;

		string sql = string.Format("select * from {0} where {1} = '{2}' and {3} = '{4}'", tableAttr.tableName, filedName1, SqlValue(filedValue1), filedName2, SqlValue(filedValue2));

		var dbDats = GetDBData(sql, tableAttr.database);
		if(dbDats == null)
			return null;
		return ValueTool.PraseLocalToClass<T[]>(dbDats);
	}

	/// <summary>
	/// Inclusive bounds through &gt;= and &lt;=, sorted by id ascending; both bounds are quoted and
	/// escaped like other values.
	/// </summary>
	public static T[] GetStTalkingsByMapIds<T>(object from, object to)
	{
		TableAttribute tableAttr = Attribute.GetCustomAttribute(typeof(T), typeof(TableAttribute)) as TableAttribute;

		string[] column = GetPrimaryKeyForSQL<T>();
		if(column == null)
			return null;

		string sql = string.Format("select * from {0} where id >= '{1}' and id <= '{2}' order by id asc", tableAttr.tableName, SqlValue(from), SqlValue(to));

		var dbDats = GetDBData(sql, tableAttr.database);

		if(dbDats == null)
			return null;

		return ValueTool.PraseLocalToClass<T[]>(dbDats);
	}

	/// <summary>
	/// Single row whose st_id matches; the first row wins if several do.
	/// </summary>
	public static T GetDyRoleByStId<T>(object stId)
	{
		TableAttribute tableAttr = Attribute.GetCustomAttribute(typeof(T), typeof(TableAttribute)) as TableAttribute;

		string[] column = GetPrimaryKeyForSQL<T>();
		if(column == null)
			return default(T);

		string sql = string.Format("select * from {0} where st_id = '{1}'", tableAttr.tableName, SqlValue(stId));

		var dbData = GetDBData(sql, tableAttr.database).FirstOrDefault();
		return dbData == null ? default(T) : ValueTool.PraseLocalToClass<T>(dbData);
	}

	/// <summary>
	/// Each chapter covers a block of eight ids: chapter n reads ids 8n-7 through 8n, so chapter 2
	/// gives 9 through 16. chapterId must be a boxed int because the (int) cast unboxes it, and no
	/// primary-key check is made here.
	/// </summary>
	public static T[] GetDyMapsByChapterId<T>(object chapterId)
	{
		TableAttribute tableAttr = Attribute.GetCustomAttribute (typeof (T), typeof(TableAttribute)) as TableAttribute;

		string sql = string.Format("select * from {0} where id >= '{1}' and id <= '{2}' order by id asc", tableAttr.tableName, 8 * (int)chapterId - 7, 8 * (int)chapterId);
		var dbDats = GetDBData (sql, tableAttr.database);
		if(dbDats == null)
			return null;

		return ValueTool.PraseLocalToClass<T[]>(dbDats);
	}

	/// <summary>
	/// Sorting by id descending puts the highest id first and FirstOrDefault takes it; an empty
	/// table gives default(T).
	/// </summary>
	public static T GetLastDyMap<T>()
	{
		TableAttribute tableAttr = Attribute.GetCustomAttribute(typeof(T), typeof(TableAttribute)) as TableAttribute;

		string[] column = GetPrimaryKeyForSQL<T>();
		if(column == null)
			return default(T);

		string sql = string.Format("select * from {0} order by id desc", tableAttr.tableName);

		var dbData = GetDBData(sql, tableAttr.database).FirstOrDefault();
		return dbData == null ? default(T) : ValueTool.PraseLocalToClass<T>(dbData);
	}

	/// <summary>
	/// All rows of one st_chapterid, sorted by id; no primary-key check.
	/// </summary>
	public static T[] GetStChapterRewardsByChapterId<T>(object chapterId) {
		TableAttribute tableAttr = Attribute.GetCustomAttribute (typeof (T), typeof(TableAttribute)) as TableAttribute;

		string sql = string.Format("select * from {0} where st_chapterid = '{1}' order by id asc", tableAttr.tableName, SqlValue(chapterId));

		var dbDats = GetDBData (sql, tableAttr.database);
		if(dbDats == null)
			return null;

		return ValueTool.PraseLocalToClass<T[]>(dbDats);
	}

	/// <summary>
	/// Filters on the fixed column roleId, sorted by id.
	/// </summary>
	public static T[] GetStGunsByRoleId<T>(object roleId)
	{
		TableAttribute tableAttr = Attribute.GetCustomAttribute (typeof(T), typeof(TableAttribute)) as TableAttribute;
		
		string sql = string.Format ("select * from {0} where {1} = '{2}' order by id asc", tableAttr.tableName, "roleId", SqlValue(roleId));

		var dbDats = GetDBData(sql, tableAttr.database);
		if(dbDats == null)
			return null;

		return ValueTool.PraseLocalToClass<T[]>(dbDats);
	}

	/// <summary>
	/// One row keyed by the stgun_id column.
	/// </summary>
	public static T GetDyGunByStId<T>(object stId) {
		TableAttribute tableAttr = Attribute.GetCustomAttribute (typeof (T), typeof(TableAttribute)) as TableAttribute;

		string[] column = GetPrimaryKeyForSQL<T>();
		if(column == null)
			return default(T);

		string sql = string.Format ("select * from {0} where stgun_id = '{1}'", tableAttr.tableName, SqlValue(stId));

		var dbData = GetDBData (sql, tableAttr.database).FirstOrDefault ();
		return dbData == null ? default(T) : ValueTool.PraseLocalToClass<T>(dbData);
	}

	/// <summary>
	/// Same highest-id pattern as GetLastDyMap, for whichever table T names.
	/// </summary>
	public static T GetLastDyGun<T>() {
		TableAttribute tableAttr = Attribute.GetCustomAttribute(typeof(T), typeof(TableAttribute)) as TableAttribute;

		string[] column = GetPrimaryKeyForSQL<T>();
		if(column == null)
			return default(T);

		string sql = string.Format("select * from {0} order by id desc", tableAttr.tableName);

		var dbData = GetDBData(sql, tableAttr.database).FirstOrDefault();
		return dbData == null ? default(T) : ValueTool.PraseLocalToClass<T>(dbData);
	}

	/// <summary>
	/// Row matching both equipment and level; no primary-key check is made.
	/// </summary>
	public static T GetStUpgrade<T>(object equipment, object level) {
		TableAttribute tableAttr = Attribute.GetCustomAttribute (typeof (T), typeof(TableAttribute)) as TableAttribute;

		string sql = string.Format ("select * from {0} where {1} = '{2}' and {3} = '{4}'", tableAttr.tableName, "equipment", SqlValue(equipment), "level", SqlValue(level));

		var dbData = GetDBData (sql, tableAttr.database).FirstOrDefault ();
		return dbData == null ? default(T) : ValueTool.PraseLocalToClass<T>(dbData);
	}

	/// <summary>
	/// First row whose difficult column equals the escaped value.
	/// </summary>
	public static T GetStEndlessByDifficult<T>(object difficult) {
		TableAttribute tableAttr = Attribute.GetCustomAttribute(typeof(T), typeof(TableAttribute)) as TableAttribute;

		string[] column = GetPrimaryKeyForSQL<T>();
		if(column == null)
			return default(T);

		string sql = string.Format("select * from {0} where difficult = '{1}'", tableAttr.tableName, SqlValue(difficult));

		var dbData = GetDBData(sql, tableAttr.database).FirstOrDefault();
		return dbData == null ? default(T) : ValueTool.PraseLocalToClass<T>(dbData);
	}

	public static T GetDyMaterialByStId<T>(object stId) {
		TableAttribute tableAttr = Attribute.GetCustomAttribute (typeof (T), typeof(TableAttribute)) as TableAttribute;

		string[] column = GetPrimaryKeyForSQL<T>();
		if(column == null)
			return default(T);
		
		string sql = string.Format ("select * from {0} where st_id = '{1}'", tableAttr.tableName, SqlValue(stId));
		
		var dbData = GetDBData (sql, tableAttr.database).FirstOrDefault ();
		return dbData == null ? default(T) : ValueTool.PraseLocalToClass<T>(dbData);
	}

	/// <summary>
	/// Rows with st_id at most 90, compared against an unquoted literal; with no order by, rows
	/// come in whatever order the database returns.
	/// </summary>
	public static T[] GetWeaponDyMaterials<T>() {
		TableAttribute tableAttr = Attribute.GetCustomAttribute (typeof (T), typeof(TableAttribute)) as TableAttribute;

		string[] column = GetPrimaryKeyForSQL<T>();
		if(column == null)
			return null;

		string sql = string.Format ("select * from {0} where st_id <= 90", tableAttr.tableName);

		var dbDats = GetDBData (sql, tableAttr.database);
		if(dbDats == null)
			return null;

		return ValueTool.PraseLocalToClass<T[]>(dbDats);	
	}

	/// <summary>
	/// All rows whose part column equals the value.
	/// </summary>
	public static T[] GetStMaterialByPart<T>(object part) {
		TableAttribute tableAttr = Attribute.GetCustomAttribute (typeof (T), typeof(TableAttribute)) as TableAttribute;

		string[] column = GetPrimaryKeyForSQL<T>();
		if(column == null)
			return null;

		string sql = string.Format ("select * from {0} where part = '{1}'", tableAttr.tableName, SqlValue(part));

		var dbDats = GetDBData (sql, tableAttr.database);
		if(dbDats == null)
			return null;

		return ValueTool.PraseLocalToClass<T[]>(dbDats);	
	}

	public static T GetDyMissionByStId<T>(object stId)
	{
		TableAttribute tableAttr = Attribute.GetCustomAttribute(typeof(T), typeof(TableAttribute)) as TableAttribute;

		string[] column = GetPrimaryKeyForSQL<T>();
		if(column == null)
			return default(T);

		string sql = string.Format("select * from {0} where st_id = '{1}'", tableAttr.tableName, SqlValue(stId));

		var dbData = GetDBData(sql, tableAttr.database).FirstOrDefault();
		return dbData == null ? default(T) : ValueTool.PraseLocalToClass<T>(dbData);
	}

	/// <summary>
	/// Rows of one type, sorted by id ascending.
	/// </summary>
	public static T[] GetDyPurchasesByType<T>(object type)
	{
		TableAttribute tableAttr = Attribute.GetCustomAttribute(typeof(T), typeof(TableAttribute)) as TableAttribute;

		string sql = string.Format("select * from {0} where {1} = '{2}' order by id asc", tableAttr.tableName, "type", SqlValue(type));
		
		var dbDats = GetDBData(sql, tableAttr.database);
		if(dbDats == null)
			return null;
		return ValueTool.PraseLocalToClass<T[]>(dbDats);
	}

    /// <summary>
    /// Primary-key IN query: ids ["1","2"] become where &lt;key&gt; in ('1','2'). Null or empty ids
    /// return null before T is inspected.
    /// </summary>
    public static T[] GetObjectsInfoByIds<T>(string[] ids)
    {
		if(ids == null || ids.Length == 0)
			return null;
		
		TableAttribute tableAttr = Attribute.GetCustomAttribute(typeof(T), typeof(TableAttribute)) as TableAttribute;

		string[] column = GetPrimaryKeyForSQL<T>();
		if(column == null)
			return null;
			
        string sql = string.Format("select * from {0} where {1} in ({2})", tableAttr.tableName, column[0], ArrayToString(ids, true, ","));

        var dbDats = GetDBData(sql, tableAttr.database);
		if(dbDats == null)
			return null;
        return ValueTool.PraseLocalToClass<T[]>(dbDats);
    }

	/// <summary>
	/// Builds the same primary-key IN query as GetObjectsInfoByIds, so the ids are matched against
	/// the key column.
	/// </summary>
	public static T[] GetObjectsInfoByFieldName<T>(string[] ids)
	{
		if(ids == null || ids.Length == 0)
			return null;
		
		TableAttribute tableAttr = Attribute.GetCustomAttribute(typeof(T), typeof(TableAttribute)) as TableAttribute;

		string[] column = GetPrimaryKeyForSQL<T>();
		if(column == null)
			return null;
		
		string sql = string.Format("select * from {0} where {1} in ({2})", tableAttr.tableName, column[0], ArrayToString(ids, true, ","));
		
		var dbDats = GetDBData(sql, tableAttr.database);
		if(dbDats == null)
			return null;
		return ValueTool.PraseLocalToClass<T[]>(dbDats);
	}

    /// <summary>
    /// Selects only the primary-key column of every row and returns those values cast to E.
    /// </summary>
    public static E[] GetObjectIds<T,E>()
    {
        string[] primaryKey = GetPrimaryKeyForSQL<T>();
		if(primaryKey == null)
			return null;
			
		TableAttribute tableAttr = Attribute.GetCustomAttribute(typeof(T), typeof(TableAttribute)) as TableAttribute;
        TableName tableName = tableAttr.tableName;

        string sql = string.Format("select {0} from {1}", primaryKey[0], tableName);

        return GetDBOneColumnValues<T, E>(sql, tableAttr.database);
    }

	/// <summary>
	/// Every row of T's table, with no filter or order.
	/// </summary>
	public static T[] GetAllObjects<T>()
	{
		TableAttribute tableAttr = Attribute.GetCustomAttribute(typeof(T), typeof(TableAttribute)) as TableAttribute;
        TableName tableName = tableAttr.tableName;

		string sql = string.Format("select * from {0}", tableName);

		var dbDats = GetDBData(sql, tableAttr.database);
		if(dbDats == null)
			return null;
		return ValueTool.PraseLocalToClass<T[]>(dbDats);
	}

	/// <summary>
	/// Builds one multi-row insert with GetObjectsInsertSQL and runs it as a script on T's
	/// database.
	/// </summary>
	public static void InsertObjects<T>(T[] objs)
	{
		TableAttribute tableAttr = Attribute.GetCustomAttribute(typeof(T), typeof(TableAttribute)) as TableAttribute;
        DataBaseName dataBaseName = tableAttr.database;

		LocalDataBase.GetDatabase(dataBaseName)
		             .BatchExecuteScript(GetObjectsInsertSQL<T>(objs));
	}

    /// <summary>
    /// Deletes every given object by primary key in a single statement.
    /// </summary>
    public static void DeleteObjectsById<T>(T[] objs)
    {
        TableAttribute tableAttr = Attribute.GetCustomAttribute(typeof(T), typeof(TableAttribute)) as TableAttribute;
        DataBaseName dataBaseName = tableAttr.database;

		LocalDataBase.GetDatabase(dataBaseName)
		             .BatchExecuteScript(GetObjectsDeleteSQL<T>(objs));
    }

    /// <summary>
    /// Runs one update statement per object, all sent as one script.
    /// </summary>
    public static void UpdateObjectsById<T>(T[] objs)
    {        
        TableAttribute tableAttr = Attribute.GetCustomAttribute(typeof(T), typeof(TableAttribute)) as TableAttribute;
        DataBaseName dataBaseName = tableAttr.database;

		LocalDataBase.GetDatabase(dataBaseName)
                     .BatchExecuteScript(GetObjectsUpdateSQL<T>(objs));
    }

    #region 获取SQL语句有关的方法
    /// <summary>
    /// Produces insert into &lt;table&gt;(cols) values(...),(...); for all objs; null or empty
    /// input gives string.Empty.
    /// </summary>
    public static string GetObjectsInsertSQL<T>(T[] objs)
    {        
        if (objs==null || objs.Length<1)
        {
            return string.Empty;
        }
        
        TableAttribute tableAttr = Attribute.GetCustomAttribute(typeof(T), typeof(TableAttribute)) as TableAttribute;
        TableName tableName = tableAttr.tableName;
        string propListText = GetColumnListForSQL<T>();
		// Drops the three characters after the opening parenthesis, so (id,name,level) becomes
		// (name,level). This matches GetColumnValueForSQL, which skips the id column, and lines up
		// only while the first Column property is named id.
		string newPropListText = propListText.Remove(1, 3);
        StringBuilder sqlText = new StringBuilder(string.Format("insert into {0}{1} values", tableName, newPropListText));
        foreach (var item in objs)
        {
            // Each object adds its value tuple plus a trailing comma.
            sqlText.Append(string.Format("{0},", GetColumnValueForSQL<T>(item)));
        }

        // Swaps the final comma for a semicolon: ('a'),('b'), becomes ('a'),('b');.
        return sqlText.ToString().Substring(0,sqlText.Length - 1) + ";";
    }

    /// <summary>
    /// Emits update &lt;table&gt; set col='v',... where &lt;key&gt; = '&lt;value&gt;'; for each
    /// object, reading the key value by reflection through the property name in primaryKey[1]. A
    /// type without a primary key yields string.Empty.
    /// </summary>
    public static string GetObjectsUpdateSQL<T>(T[] objs)
    {
        if (objs == null || objs.Length < 1)
        {
            return string.Empty;
        }

        TableAttribute tableAttr = Attribute.GetCustomAttribute(typeof(T), typeof(TableAttribute)) as TableAttribute;
        TableName tableName = tableAttr.tableName;
        StringBuilder sqlText = new StringBuilder();

		string[] primaryKey = GetPrimaryKeyForSQL<T>();
		if(primaryKey == null)
			return string.Empty;

		foreach (var item in objs)
        {
            sqlText.Append(string.Format("update {0} set {1} where {2} = '{3}';", tableName, GetUpdateKV<T>(item), primaryKey[0], SqlValue(typeof(T).GetProperty(primaryKey[1]).GetValue(item, null))));
        }

        return sqlText.ToString();
    }

	/// <summary>
	/// Collects each object's key value, quoted and escaped, into one statement, e.g. keys 3 and 5
	/// give delete from &lt;table&gt; where &lt;key&gt; in ('3','5');.
	/// </summary>
	public static string GetObjectsDeleteSQL<T>(T[] objs)
	{
		if (objs == null || objs.Length < 1)
		{
			return string.Empty;
		}

		TableAttribute tableAttr = Attribute.GetCustomAttribute(typeof(T), typeof(TableAttribute)) as TableAttribute;
		TableName tableName = tableAttr.tableName;

		string[] primaryKey = GetPrimaryKeyForSQL<T>();
		if(primaryKey == null)
			return string.Empty;

		return string.Format("delete from {0} where {1} in ({2});", tableName, 
		                     primaryKey[0], ArrayToString(
			objs.Select(obj => string.Format("'{0}'", SqlValue(typeof(T).GetProperty(primaryKey[1]).GetValue(obj, null)))).ToArray(), false, ","));
	}

    #endregion

    #region 操作数据库的方法
    /// <summary>
    /// Writes the query to the console, then returns the first value of each row cast to E, in row
    /// order.
    /// </summary>
    public static E[] GetDBOneColumnValues<T, E>(string sql, DataBaseName dbName)
    {
        Console.WriteLine(sql);
        DataTable dt = LocalDataBase.GetDatabase(dbName).ExecuteQuery(sql);

         // The (E) cast unboxes, so E must match the value's runtime type exactly; for example a
         // boxed long read as int throws InvalidCastException.
         return (from DataRow row in dt.Rows select (E)row.FirstOrDefault().Value).ToArray();
    }

	/// <summary>
	/// Same single-column read, but the query runs with a second database attached under
	/// DbNickName, named by attchDb.ToString().
	/// </summary>
	public static E[] GetDBOneColumnValues<T,E>(string sql, DataBaseName dbName, DataBaseName attchDb, string DbNickName)
	{
		
		DataTable dt = LocalDataBase.GetDatabase(dbName).ExecuteQuery(sql, attchDb.ToString(), DbNickName);
		
		return (from DataRow row in dt.Rows select (E)row.FirstOrDefault().Value).ToArray();
	}

	/// <summary>
	/// Each row is returned as a Dictionary&lt;string, object&gt; from column name to value; a
	/// query with no rows gives an empty array.
	/// </summary>
	public static Dictionary<string, object>[] GetDBData(string sql, DataBaseName dbName)
	{
		DataTable dt = LocalDataBase.GetDatabase(dbName).ExecuteQuery(sql);

		return (from DataRow row in dt.Rows select row).ToArray();
	}

	/// <summary>
	/// Attached-database variant; the attached database's name comes from
	/// LocalDataBase.GetDatabaseName.
	/// </summary>
	public static Dictionary<string, object>[] GetDBData(string sql, DataBaseName dbName, DataBaseName attchDb, string DbNickName)
	{
		DataTable dt = LocalDataBase.GetDatabase(dbName).ExecuteQuery(sql, LocalDataBase.GetDatabaseName(attchDb), DbNickName);

		return (from DataRow row in dt.Rows select row).ToArray();
	}

	/// <summary>
	/// First row, or null when the query returns none.
	/// </summary>
	public static Dictionary<string, object> GetDBOneData(string sql, DataBaseName dbName)
	{
		var dbDatas = GetDBData(sql, dbName);
		return dbDatas.Length > 0 ? dbDatas[0] : null;
	}

	public static Dictionary<string, object> GetDBOneData(string sql, DataBaseName dbName, DataBaseName attchDb, string DbNickName)
	{
		var dbDatas = GetDBData(sql, dbName, attchDb, DbNickName);
		return dbDatas.Length > 0 ? dbDatas[0] : null;
	}

    /// <summary>
    /// Runs sql as a batch script and returns nothing.
    /// </summary>
    public static void ExecuteScripts(string sql, DataBaseName dbName)
    {
        LocalDataBase.GetDatabase(dbName).BatchExecuteScript(sql);
    }
	
    #endregion

    /// <summary>
    /// Joins every Column property's columnName into a parenthesised list such as (id,name,level).
    /// It walks GetProperties the same way GetColumnValueForSQL does, which keeps the names and
    /// values of an insert in the same order.
    /// </summary>
    private static string GetColumnListForSQL<T>()
    {
		string[] columns = (from prop in typeof(T).GetProperties() 
            select (ColumnAttribute)Attribute.GetCustomAttribute(prop,typeof(ColumnAttribute),false) into attr 
            where attr != null 
						select attr.columnName).ToArray();
        return string.Format("({0})", ArrayToString(columns,false,","));
    }

	/// <summary>
	/// Returns {columnName, propertyName} for the first property whose ColumnAttribute has
	/// PrimaryKey set, or null when none does. Callers put [0] into SQL text and use [1] to read
	/// the key value by reflection.
	/// </summary>
	public static string[] GetPrimaryKeyForSQL<T>()
	{
		var properties = typeof(T).GetProperties();
		ColumnAttribute columnAttr = null;
		string[] primaryKey = null;
		
		foreach(var prop in properties)
		{
			columnAttr = (ColumnAttribute)Attribute.GetCustomAttribute(prop,typeof(ColumnAttribute),false);
			if(columnAttr != null && columnAttr.PrimaryKey)
			{
				primaryKey = new string[]{columnAttr.columnName, prop.Name};
				break;
			}
		}
		
		return primaryKey;
	}

    /// <summary>
    /// Quotes and escapes the value of each Column property except the id column, giving for
    /// example ('Bob','3').
    /// </summary>
    private static string GetColumnValueForSQL<T>(T obj)
    {
        List<string> result = new List<string>();
        var properties = typeof(T).GetProperties();
        foreach (var prop in properties)
        {
            ColumnAttribute columnAttr = (ColumnAttribute)Attribute.GetCustomAttribute(prop, typeof(ColumnAttribute),false);
			if(columnAttr != null)
			{
                // The comparison is case-sensitive, so a column named ID would still be included.
                if(!columnAttr.columnName.Equals("id"))
                {
                    result.Add(string.Format("'{0}'", SqlValue(prop.GetValue(obj, null))));
                }
            }
        }
        return string.Format("({0})",ArrayToString(result.ToArray(),false,","));
    }

    /// <summary>
    /// Produces col='v' pairs for every Column property, the key included, e.g.
    /// name='Bob',level='3'.
    /// </summary>
    private static string GetUpdateKV<T>(T obj)
    {
        List<string> result = new List<string>();
        var properties = typeof(T).GetProperties();
        foreach (var prop in properties)
        {
            ColumnAttribute columnAttr = (ColumnAttribute)Attribute.GetCustomAttribute(prop, typeof(ColumnAttribute),false);
            if (columnAttr != null)
            {
                result.Add(string.Format("{0}='{1}'", columnAttr.columnName, SqlValue(prop.GetValue(obj, null))));
            }
        }
        return string.Format("{0}", ArrayToString(result.ToArray(), false, ","));
    }

    /// <summary>
    /// Joins the items with splite. With needMark each item is escaped and quoted, so [a, O'Neil]
    /// gives 'a','O''Neil'. Null or empty input gives string.Empty.
    /// </summary>
    private static string ArrayToString(Array arrs,bool needMark = false,string splite = ",")
    {
        if (arrs == null || arrs.Length < 1)
        {
            return string.Empty;
        }
        StringBuilder s = new StringBuilder();
        foreach (var item in arrs)
        {
            s.Append(string.Format("{0}{1}{0}{2}", needMark ? "'" : string.Empty, needMark ? (object)SqlValue(item) : item, splite));
        }
        // Cuts the trailing separator by removing exactly one character, which matches the
        // one-character separators passed here.
        return s.ToString().Substring(0, s.Length - 1);
    }

    /// <summary>
    /// Null becomes an empty string. Other values are formatted with the invariant culture, so 1.5
    /// stays 1.5 rather than 1,5, and each ' is doubled so the value fits inside a SQL string
    /// literal.
    /// </summary>
    private static string SqlValue(object value)
    {
        return value == null ? string.Empty : Convert.ToString(value, System.Globalization.CultureInfo.InvariantCulture).Replace("'", "''");
    }
}
