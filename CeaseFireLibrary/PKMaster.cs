/*
 * Looks up ids by their natural keys. A lookup with no match gives null, which Convert.ToString
 * turns into "" and ConvertToGUID into Guid.Empty, so callers test for Guid.Empty.
 */
using System;

namespace CeaseFireLibrary
{
    public static class PKMaster
    {
        public static Guid GetEmployeeID(string code)
        {
            return Convert.ToString(Db.Scalar("SELECT EmployeeID FROM EmployeeMaster WHERE EmployeeCode = @p0", code)).ConvertToGUID();
        }

        public static Guid GetParentMenuID(string projectName, string menuName)
        {
            return Convert.ToString(Db.Scalar("SELECT MenuID FROM MenuMaster WHERE ProjectName = @p0 AND MenuName = @p1", projectName, menuName)).ConvertToGUID();
        }
    }
}
