/// <summary>
/// SQLite type of a column. bool properties are kept in REAL columns.
/// </summary>
public enum ColumnType
{
    INTEGER,
    REAL,
    TEXT
}
