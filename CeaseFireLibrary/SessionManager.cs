/*
 * Typed wrappers over the current request's session entries, so session state must be available.
 * The strings read as null when unset. EmployeeID reads Guid.Empty when its entry is missing or
 * holds anything other than a Guid.
 */
using System;
using System.Web;

namespace CeaseFireLibrary
{
    public static class SessionManager
    {
        public static string CompanyName
        {
            get { return HttpContext.Current.Session["CompanyName"] as string; }
            set { HttpContext.Current.Session["CompanyName"] = value; }
        }
        public static string OfficeName
        {
            get { return HttpContext.Current.Session["OfficeName"] as string; }
            set { HttpContext.Current.Session["OfficeName"] = value; }
        }
        public static Guid EmployeeID
        {
            get { return HttpContext.Current.Session["EmployeeID"] as Guid? ?? Guid.Empty; }
            set { HttpContext.Current.Session["EmployeeID"] = value; }
        }
    }
}
