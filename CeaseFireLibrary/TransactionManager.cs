/*
 * Builds rows shaped like a database table and writes them back. CreateDataRow reads the column
 * names in declaration order and returns an empty row with those columns. Save, Update and Delete
 * then turn such a row into SQL. The mapping helpers fill a row for a mapping table and call
 * Delete or Save on it.
 */
using System;
using System.Collections.Generic;
using System.Data;

namespace CeaseFireLibrary
{
    // Writes one row of a table by its key, the table's first column.
    public static class TransactionManager
    {
        public static DataRow CreateDataRow(string tableName)
        {
            DataTable table = new DataTable(tableName);
            foreach (DataRow column in Db.Fill("SELECT name FROM pragma_table_info(@p0) ORDER BY cid", tableName).Tables[0].Rows)
            {
                // Columns are untyped, so any value is stored as given. A new row starts with
                // DBNull in every column.
                table.Columns.Add(column["name"].ToString(), typeof(object));
            }
            return table.NewRow();
        }

        public static bool Save(DataRow row, string tableName)
        {
            List<string> columns = new List<string>();
            List<object> values = new List<object>();
            foreach (DataColumn column in row.Table.Columns)
            {
                // Skipping DBNull leaves unset columns to the database. A row {id, menu, DBNull,
                // date} gives "(c0, c1, c3) VALUES (@p0, @p1, @p2)". The numbering follows the
                // values list, not the column index.
                if (row[column] != DBNull.Value)
                {
                    columns.Add(column.ColumnName);
                    values.Add(row[column]);
                }
            }
            return Db.Execute("INSERT INTO " + tableName + " (" + string.Join(", ", columns) + ") VALUES (" + Db.Parameters(0, columns.Count) + ")", values.ToArray()) > 0;
        }

        public static bool Update(DataRow row, string tableName)
        {
            DataColumnCollection columns = row.Table.Columns;
            List<string> sets = new List<string>();
            // Starts at 1 because column 0 is the key. Each @pi is ItemArray[i], so the whole
            // ItemArray binds with @p0 as the key. Columns A, B, C give "SET B = @p1, C = @p2
            // WHERE A = @p0". Unlike Save, DBNull values are written, which sets those columns to
            // NULL.
            for (int i = 1; i < columns.Count; i++)
            {
                sets.Add(columns[i].ColumnName + " = @p" + i);
            }
            // False when no row has that key.
            return Db.Execute("UPDATE " + tableName + " SET " + string.Join(", ", sets) + " WHERE " + columns[0].ColumnName + " = @p0", row.ItemArray) > 0;
        }

        public static bool Delete(DataRow row, string tableName)
        {
            // Removes every row whose first column equals row[0], which can be many rows in a
            // mapping table.
            return Db.Execute("DELETE FROM " + tableName + " WHERE " + row.Table.Columns[0].ColumnName + " = @p0", row[0]) > 0;
        }

        // True when isDefault is set and a role other than roleID is already the default.
        public static bool CheckDefaultRole(Guid roleID, bool isDefault)
        {
            // When isDefault is false, no query runs. Leaving out roleID lets the current default
            // role be saved again as default.
            return isDefault && Convert.ToInt64(Db.Scalar("SELECT COUNT(*) FROM RoleMaster WHERE IsDefaultRole = 1 AND RoleID <> @p0", roleID)) > 0;
        }

        public static bool DeleteRoleWiseMenuMapping(Guid roleID)
        {
            return DeleteMapping("RoleWiseMenuMapping", roleID);
        }

        public static bool DeleteEmployeeWiseMenuMapping(Guid employeeID)
        {
            return DeleteMapping("EmployeeWiseMenuMapping", employeeID);
        }

        public static bool SaveRoleWiseMenuMapping(Guid roleID, Guid menuID, Guid encodeBy, DateTime encodeDate)
        {
            return SaveMapping("RoleWiseMenuMapping", roleID, menuID, encodeBy, encodeDate);
        }

        public static bool SaveEmployeeWiseMenuMapping(Guid employeeID, Guid menuID, Guid encodeBy, DateTime encodeDate)
        {
            return SaveMapping("EmployeeWiseMenuMapping", employeeID, menuID, encodeBy, encodeDate);
        }

        // A mapping table's key is the role or employee: Delete removes all of its rows, none being no error.
        private static bool DeleteMapping(string tableName, Guid id)
        {
            DataRow row = CreateDataRow(tableName);
            // Only the key is set, because Delete reads nothing else.
            row[0] = id;
            Delete(row, tableName);
            return true;
        }

        private static bool SaveMapping(string tableName, Guid id, Guid menuID, Guid encodeBy, DateTime encodeDate)
        {
            DataRow row = CreateDataRow(tableName);
            // Values go to columns by position, so the table's first four columns must be the id,
            // the menu, the encoder and the date, in that order.
            row.ItemArray = new object[] { id, menuID, encodeBy, encodeDate };
            return Save(row, tableName);
        }
    }
}
