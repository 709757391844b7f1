/*
 * Tags a class with the database and table that LocalDataDAO reads and writes for it.
 */
using UnityEngine;
using System;

[AttributeUsage(AttributeTargets.Class,AllowMultiple = true)]
public class TableAttribute : Attribute
{
    public TableAttribute()
        : base()
    { 
    
    }

    public DataBaseName database
    {
        set;get;
    }

    public TableName tableName
    {
        set;get;
    }
}
