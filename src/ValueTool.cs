using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;

/// <summary>
/// Turns rows read from the local databases into table objects by their [Column] properties.
/// </summary>
public static class ValueTool
{
    /// <summary>
    /// data is one row (a Dictionary of column name to value) for a table class T, or an array of
    /// rows when T is an array of a table class. A null row gives default(T).
    /// </summary>
    public static T PraseLocalToClass<T>(object data)
    {
        if (data == null)
            return default(T);
        return (T)PraseLocalToClass(typeof(T), data);
    }

    private static object PraseLocalToClass(Type type, object data)
    {
        if (type.IsArray)
        {
            IList rows = (IList)data;
            Array instances = Array.CreateInstance(type.GetElementType(), rows.Count);
            for (int i = 0; i < rows.Count; i++)
                instances.SetValue(PraseLocalToClass(type.GetElementType(), rows[i]), i);
            return instances;
        }

        IDictionary<string, object> row = (IDictionary<string, object>)data;
        object instance = Activator.CreateInstance(type);
        foreach (PropertyInfo prop in type.GetProperties())
        {
            ColumnAttribute columnAttr = (ColumnAttribute)Attribute.GetCustomAttribute(prop, typeof(ColumnAttribute), false);
            object value;
            // A column the row lacks, or a NULL, leaves the property at its default.
            if (columnAttr == null || !row.TryGetValue(columnAttr.columnName, out value) || value == null)
                continue;
            prop.SetValue(instance, ToPropertyType(value, prop.PropertyType), null);
        }
        return instance;
    }

    /// <summary>
    /// SQLite gives long, double or string. The DAO writes every value as quoted text, so a REAL
    /// column may hold 'True' or 'False', and an empty text stands for a missing value.
    /// </summary>
    private static object ToPropertyType(object value, Type type)
    {
        if (type.IsInstanceOfType(value))
            return value;

        string text = value as string;
        if (text != null && text.Trim().Length == 0)
            return type.IsValueType ? Activator.CreateInstance(type) : null;

        if (type.IsEnum)
        {
            long number;
            if (text == null)
                return Enum.ToObject(type, Convert.ToInt64(value, CultureInfo.InvariantCulture));
            return long.TryParse(text, NumberStyles.Integer, CultureInfo.InvariantCulture, out number)
                ? Enum.ToObject(type, number)
                : Enum.Parse(type, text.Trim(), true);
        }

        if (type == typeof(bool) && text != null)
        {
            bool parsed;
            if (bool.TryParse(text.Trim(), out parsed))
                return parsed;
            return double.Parse(text, CultureInfo.InvariantCulture) != 0;
        }

        return Convert.ChangeType(value, type, CultureInfo.InvariantCulture);
    }
}
