/*
 * Read-only queries that return DataSets for grids and drop-downs. Flags stored as 1 are shown as
 * 'Yes', and aliases with spaces become column headers, including in the Excel export. GetMenuList
 * serves both mapping screens: each wrapper chooses the mapping table and its id column.
 */
using System;
using System.Collections.Generic;
using System.Data;

namespace CeaseFireLibrary
{
    public static class InformationManager
    {
        public static DataSet GetRoleMaster()
        {
            // Only a stored 1 reads 'Yes'; 0, NULL or any other value reads 'No'.
            return Db.Fill("SELECT RoleID, RoleName AS [Role Name], Description,"
                + " CASE IsDefaultRole WHEN 1 THEN 'Yes' ELSE 'No' END AS [Default Role],"
                + " CASE IsActive WHEN 1 THEN 'Yes' ELSE 'No' END AS Active,"
                + " CASE ByPassIP WHEN 1 THEN 'Yes' ELSE 'No' END AS [By Pass IP]"
                + " FROM RoleMaster ORDER BY RoleName");
        }

        public static DataSet GetMenuMaster()
        {
            // The LEFT JOIN keeps top-level menus, and IFNULL turns their missing parent into an
            // empty name in place of NULL.
            return Db.Fill("SELECT m.MenuID, m.ProjectName AS [Project Name], IFNULL(p.MenuName, '') AS [Parent Menu],"
                + " m.MenuName AS [Menu Name], m.Description, m.DisplayOrder AS [Display Order], m.URL,"
                + " CASE m.IsActive WHEN 1 THEN 'Yes' ELSE 'No' END AS Active"
                + " FROM MenuMaster m LEFT JOIN MenuMaster p ON p.MenuID = m.ParentMenuID"
                + " ORDER BY m.ProjectName, m.DisplayOrder");
        }

        public static DataSet GetActiveRole()
        {
            // Only active roles are returned, so inactive ones cannot be picked.
            return Db.Fill("SELECT RoleID, RoleName FROM RoleMaster WHERE IsActive = 1 ORDER BY RoleName");
        }

        public static DataSet GetProjectName()
        {
            // Projects come from the menus themselves, so a project is listed only once it has at
            // least one menu.
            return Db.Fill("SELECT DISTINCT ProjectName FROM MenuMaster ORDER BY ProjectName");
        }

        public static DataSet GetMenuListForRoleMapping(string projects, Guid roleID)
        {
            return GetMenuList(projects, "RoleWiseMenuMapping", "RoleID", roleID);
        }

        public static DataSet GetMenuListForEmployeeMapping(string projects, Guid employeeID)
        {
            return GetMenuList(projects, "EmployeeWiseMenuMapping", "EmployeeID", employeeID);
        }

        // The menus of the comma-separated projects, IsMapped telling whether each is mapped to the id now.
        private static DataSet GetMenuList(string projects, string mappingTable, string idColumn, Guid id)
        {
            // The id goes first so it binds as @p0, and the project names follow from @p1. For
            // "HR,PAYROLL", values are {id, "HR", "PAYROLL"} and the IN list is "@p1, @p2". Empty
            // entries, as in "HR,,", are dropped, but entries are not trimmed.
            List<object> values = new List<object> { id };
            values.AddRange(projects.Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries));
            // The table and column names come only from the two wrappers' constants. EXISTS yields
            // 1 or 0 for each menu.
            return Db.Fill("SELECT m.MenuID, m.MenuName, EXISTS (SELECT 1 FROM " + mappingTable + " x WHERE x.MenuID = m.MenuID AND x." + idColumn + " = @p0) AS IsMapped"
                + " FROM MenuMaster m WHERE m.ProjectName IN (" + Db.Parameters(1, values.Count - 1) + ")"
                + " ORDER BY m.ProjectName, m.DisplayOrder", values.ToArray());
        }
    }
}
