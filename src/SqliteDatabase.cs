using System;
using System.IO;
using Microsoft.Data.Sqlite;
using UnityEngine;

/// <summary>
/// One local database file in Application.persistentDataPath. A file that does not exist yet is
/// made from the SQL script shipped with the code under the same name (static_db.sqlite from
/// static_db.sql). Each call opens its own connection and closes it, so the file is not held.
/// </summary>
public class SqliteDatabase
{
    private string path;

    public SqliteDatabase(string fileName)
    {
        path = Path.Combine(Application.persistentDataPath, fileName);
        if (!File.Exists(path))
        {
            string scriptName = Path.GetFileNameWithoutExtension(fileName) + ".sql";
            using (Stream stream = typeof(SqliteDatabase).Assembly.GetManifestResourceStream(scriptName))
            using (StreamReader reader = new StreamReader(stream))
            {
                BatchExecuteScript(reader.ReadToEnd());
            }
        }
    }

    public DataTable ExecuteQuery(string sql)
    {
        return ExecuteQuery(sql, null, null);
    }

    /// <summary>
    /// attachDb is either a file name or a DataBaseName member's name; it is opened under
    /// attachAlias for this query only.
    /// </summary>
    public DataTable ExecuteQuery(string sql, string attachDb, string attachAlias)
    {
        using (SqliteConnection connection = Open())
        {
            if (attachDb != null)
            {
                Attach(connection, attachDb, attachAlias);
            }

            using (SqliteCommand command = connection.CreateCommand())
            {
                command.CommandText = sql;
                using (SqliteDataReader reader = command.ExecuteReader())
                {
                    DataTable table = new DataTable();
                    for (int i = 0; i < reader.FieldCount; i++)
                        table.Columns.Add(reader.GetName(i));

                    while (reader.Read())
                    {
                        // Values come as SQLite holds them: long, double, string, or null for NULL.
                        object[] values = new object[reader.FieldCount];
                        for (int i = 0; i < reader.FieldCount; i++)
                            values[i] = reader.IsDBNull(i) ? null : reader.GetValue(i);
                        table.AddRow(values);
                    }
                    return table;
                }
            }
        }
    }

    /// <summary>
    /// Runs every statement of the script in one transaction. An empty script does nothing.
    /// </summary>
    public void BatchExecuteScript(string script)
    {
        if (string.IsNullOrEmpty(script))
            return;

        using (SqliteConnection connection = Open())
        using (SqliteTransaction transaction = connection.BeginTransaction())
        {
            using (SqliteCommand command = connection.CreateCommand())
            {
                command.Transaction = transaction;
                command.CommandText = script;
                command.ExecuteNonQuery();
            }
            transaction.Commit();
        }
    }

    private SqliteConnection Open()
    {
        SqliteConnection connection = new SqliteConnection(new SqliteConnectionStringBuilder { DataSource = path, Pooling = false }.ToString());
        connection.Open();
        return connection;
    }

    private static void Attach(SqliteConnection connection, string attachDb, string attachAlias)
    {
        object dbName;
        if (Enum.TryParse(typeof(DataBaseName), attachDb, true, out dbName))
        {
            attachDb = LocalDataBase.GetDatabaseName((DataBaseName)dbName);
        }

        using (SqliteCommand command = connection.CreateCommand())
        {
            command.CommandText = "attach database $file as $alias";
            // Opening it through a SqliteDatabase first makes the file if it is missing.
            command.Parameters.AddWithValue("$file", new SqliteDatabase(attachDb).path);
            command.Parameters.AddWithValue("$alias", attachAlias);
            command.ExecuteNonQuery();
        }
    }
}
