/*
 * Marks a property as a table column, giving its column name, a ColumnType and whether it is the
 * primary key.
 */
using UnityEngine;
using System;

[AttributeUsage(AttributeTargets.Property,AllowMultiple = true)]
public class ColumnAttribute : Attribute
{
    public ColumnAttribute()
        : base()
    { 
    
    }

    public string columnName
    {
        set;get;
    }

    public ColumnType columnType
    {
        set;get;
    }
	
	public bool PrimaryKey
	{
		set;get;
	}
}
