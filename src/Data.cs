/*
 * Holds query results in memory as a table of rows keyed by column name, and hands out one lazily
 * opened SqliteDatabase per database file. A DataTable's Columns must be filled before AddRow is
 * called, because AddRow maps each value to a column by position and stores it in a DataRow
 * dictionary. LocalDataBase keeps both connections in static fields for the whole process.
 */
using System.Collections.Generic;

public class DataRow : Dictionary<string, object>
{
    /// <summary>
    /// Unlike the base dictionary indexer, reading an absent column yields null instead of
    /// throwing, and writing adds the column when it is absent.
    /// </summary>
    public new object this[string column]
    {
        get
        {
            if (ContainsKey(column))
                return base[column];
            return null;
        }

        set
        {
            if (ContainsKey(column))
                base[column] = value;
            else
                Add(column, value);
        }
    }
}

public class DataTable
{
    public DataTable()
    {
        this.Columns = new List<string>();
        this.Rows = new List<DataRow>();
    }

    public List<string> Columns { get; set; }
    public List<DataRow> Rows { get; set; }

    public DataRow this[int row]
    {
        get { return Rows[row]; }
    }

    public void AddRow(object[] values)
    {
        // Values map to columns by index, so a row with 3 values needs exactly 3 columns.
        if (values.Length != Columns.Count)
            throw new System.IndexOutOfRangeException("The number of values in the row must match the number of column");

        DataRow newRow = new DataRow();
        for (int i = 0; i < values.Length; i++)
            newRow[Columns[i]] = values[i];
        this.Rows.Add(newRow);
    }
}

class LocalDataBase
{
    static SqliteDatabase dynamicdb;
    static SqliteDatabase staticdb;

    public static SqliteDatabase Dynamicdb
    {
        get
        {
            if (dynamicdb == null)
            {
                dynamicdb = new SqliteDatabase("dynamic_db.sqlite");
            }
            return dynamicdb;
        }
    }

    public static SqliteDatabase Staticdb
    {
        get
        {
            if (staticdb == null)
            {
                staticdb = new SqliteDatabase("static_db.sqlite");
            }
            return staticdb;
        }
    }

    public static SqliteDatabase GetDatabase(DataBaseName dbName)
    {
        // Any value other than staticdb selects the dynamic database.
        return dbName == DataBaseName.staticdb ? Staticdb : Dynamicdb;
    }

    public static string GetDatabaseName(DataBaseName dbName)
    {
        return dbName == DataBaseName.staticdb ? "static_db.sqlite" : "dynamic_db.sqlite";
    }
}
