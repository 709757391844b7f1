/// <summary>
/// The local database a table lives in; LocalDataBase maps each one to its file.
/// </summary>
public enum DataBaseName
{
    staticdb,
    dynamicdb
}
