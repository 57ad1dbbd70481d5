/*
 * Reads a worksheet from an .xls file through the ODBC Excel driver and maps it onto objects by
 * reflection. Each propertyName entry pairs a public field of T with a column header or row key,
 * written "field=header". Table makes one T per row. VertTable treats the first column as keys and
 * makes one T per remaining column.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Odbc;
using UnityEngine;

public static class ExcelDB
{
    private static DataTable ReadTable(string filePath, string tableName)
    {
        // The sheet name is bracketed with "$" appended and any "]" doubled, so "Award" gives
        // SELECT * FROM [Award$], and a null name gives [$].
        string connStr = "Driver={Microsoft Excel Driver (*.xls)}; DriverId=790; Dbq=" + filePath + ";";
        string cmdStr = "SELECT * FROM [" + (tableName ?? string.Empty).Replace("]", "]]") + "$]";
        OdbcConnection connection = new OdbcConnection(connStr);
        OdbcCommand command = new OdbcCommand(cmdStr, connection);

        DataTable table = new DataTable(tableName);

        // The connection is closed in finally whether reading succeeds or throws. A failure in
        // Open throws before the try.
        connection.Open();
        try
        {
            OdbcDataReader reader = command.ExecuteReader();
            table.Load(reader);
            reader.Close();
        }
        finally
        {
            connection.Close();
        }

        return table;
    }

    // propertyName 格式为 dayAward=日累计奖励
    public static List<T> Table<T>(string filePath, string tableName, params string[] propertyName)
    {
        DataTable table = ReadTable(filePath, tableName);

        List<T> dataes = new List<T>();

        if (table != null)
        {
            for (int i = 0; i < table.Rows.Count; i++)
            {
                // T needs a public parameterless constructor. The object is added before its
                // fields are filled, so a row whose conversions fail still appears, with default
                // values.
                T obj = System.Activator.CreateInstance<T>();
                dataes.Add(obj);
                System.Type type = obj.GetType();
                for (int j = 0; j < propertyName.Length; j++)
                {
                    string[] property = propertyName[j].Split('=');
                    System.Reflection.FieldInfo field = type.GetField(property[0]);
                    // The cell is looked up by the header after "=". A header missing from the
                    // sheet throws here, outside the try.
                    object value = table.Rows[i][property[1]];
                    try
                    {
                        if (field.FieldType == typeof(bool))
                        {
                            string v = value.ToString().ToUpper();
                            // Booleans match on substrings of the upper-cased text, so "true",
                            // "1", "10" and "是" give true. Anything else, including an empty cell,
                            // gives false.
                            if (v.Contains("TRUE") || v.Contains("1") || v.Contains("是"))
                            {
                                field.SetValue(obj, true);
                            }
                            else
                            {
                                field.SetValue(obj, false);
                            }
                        }
                        else if (field.FieldType == typeof(int))
                        {
                            // An empty cell reads as DBNull, whose text is empty. Parsing int,
                            // float, double or DateTime then throws, the catch logs it, and the
                            // field keeps its default.
                            field.SetValue(obj, int.Parse(value.ToString()));
                        }
                        else if (field.FieldType == typeof(float))
                        {
                            field.SetValue(obj, float.Parse(value.ToString()));
                        }
                        else if (field.FieldType == typeof(double))
                        {
                            field.SetValue(obj, double.Parse(value.ToString()));
                        }
                        else if (field.FieldType == typeof(DateTime))
                        {
                            field.SetValue(obj, DateTime.Parse(value.ToString()));
                        }
                        else
                        {
                            // Any other field type receives the cell's text. A field that cannot
                            // hold a string makes SetValue throw, which the catch logs.
                            field.SetValue(obj, value.ToString());
                        }
                    }
                    catch (Exception e)
                    {
                        Debug.Log(field.FieldType + " " + propertyName[j] + " " + value.ToString() + " \n" + e);
                    }
                }
            }
        }

        return dataes;
    }

    public static List<T> VertTable<T>(string filePath, string tableName, params string[] propertyName)
    {
        DataTable table = ReadTable(filePath, tableName);

        List<T> dataes = new List<T>();

        if (table != null)
        {
            // Column 0 holds the keys, so objects come from columns 1 onward; a sheet with three
            // columns gives two objects.
            for (int i = 1; i < table.Columns.Count; i++)
            {
                T obj = System.Activator.CreateInstance<T>();
                dataes.Add(obj);
                System.Type type = obj.GetType();
                for (int j = 0; j < propertyName.Length; j++)
                {
                    string[] property = propertyName[j].Split('=');
                    System.Reflection.FieldInfo field = type.GetField(property[0]);
                    object value = null;
                    for (int r = 0; r < table.Rows.Count; r++)
                    {
                        // Concatenating with an empty string turns a DBNull key into "" before
                        // Trim. The first row whose trimmed key equals the name after "=" wins. If
                        // no row matches, the field keeps its default.
                        if ((table.Rows[r][0] + string.Empty).Trim() == property[1])
                        {
                            value = table.Rows[r][i];
                            // int, float, double and DateTime are parsed, bool follows Table's
                            // rule and string takes the cell's text. There is no catch here, so a
                            // bad cell throws out of the whole call.
                            if (field.FieldType == typeof(bool))
                            {
                                string v = value.ToString().ToUpper();
                                value = v.Contains("TRUE") || v.Contains("1") || v.Contains("是");
                            }

                            if (field.FieldType == typeof(string))
                            {
                                value = value.ToString();
                            }

                            if (field.FieldType == typeof(double))
                            {
                                value = double.Parse(value.ToString());
                            }

                            if (field.FieldType == typeof(int))
                            {
                                value = int.Parse(value.ToString());
                            }

                            if (field.FieldType == typeof(float))
                            {
                                value = float.Parse(value.ToString());
                            }

                            if (field.FieldType == typeof(DateTime))
                            {
                                value = DateTime.Parse(value.ToString());
                            }
                            field.SetValue(obj, value);
                            break;
                        }
                    }
                }
            }
        }

        return dataes;
    }
}
