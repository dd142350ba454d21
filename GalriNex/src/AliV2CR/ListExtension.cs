/*
 * Builds a DataTable with one column per public property of T and one row per item.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Reflection;

namespace AliV2CR
{
    public static class ListExtension
    {
        /// <summary>
        /// 列表转为DataTable，每个公共属性一列
        /// </summary>
        public static DataTable ToDataTable<T>(this IEnumerable<T> list)
        {
            DataTable dt = new DataTable(typeof(T).Name);
            PropertyInfo[] props = typeof(T).GetProperties();
            foreach (PropertyInfo p in props)
            {
                // DataTable columns cannot be Nullable types, so an int? property becomes an int
                // column.
                dt.Columns.Add(p.Name, Nullable.GetUnderlyingType(p.PropertyType) ?? p.PropertyType);
            }
            foreach (T item in list)
            {
                DataRow row = dt.NewRow();
                foreach (PropertyInfo p in props)
                {
                    // Null property values are stored as DBNull.
                    row[p.Name] = p.GetValue(item, null) ?? DBNull.Value;
                }
                dt.Rows.Add(row);
            }
            return dt;
        }
    }
}
