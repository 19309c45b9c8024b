/*
 * Builds an HTML page with an optional heading, a header row of column names and one row per data
 * row, HTML-encoding every text. It writes that page as the whole response under an Excel content
 * type with an attachment header, then ends the response. It needs a current request, because it
 * uses HttpContext.Current.
 */
using System.Data;
using System.Text;
using System.Web;

namespace CeaseFireLibrary
{
    public static class ExportToExcel
    {
        // Sends the table as an HTML table, which Excel opens, in a download named fileName.xls.
        public static void ConvertDtToExcel(DataTable dt, string fileName, string title)
        {
            StringBuilder sb = new StringBuilder("<html><head><meta charset=\"utf-8\" /></head><body>");
            if (!string.IsNullOrEmpty(title))
            {
                sb.Append("<h3>").Append(HttpUtility.HtmlEncode(title)).Append("</h3>");
            }
            sb.Append("<table border=\"1\"><tr>");
            foreach (DataColumn column in dt.Columns)
            {
                sb.Append("<th>").Append(HttpUtility.HtmlEncode(column.ColumnName)).Append("</th>");
            }
            sb.Append("</tr>");
            foreach (DataRow row in dt.Rows)
            {
                sb.Append("<tr>");
                foreach (object value in row.ItemArray)
                {
                    // A null cell is DBNull, whose text is empty, so it becomes an empty cell. A
                    // row {1, "ADMIN"} becomes <tr><td>1</td><td>ADMIN</td></tr>.
                    sb.Append("<td>").Append(HttpUtility.HtmlEncode(value.ToString())).Append("</td>");
                }
                sb.Append("</tr>");
            }
            sb.Append("</table></body></html>");

            HttpResponse response = HttpContext.Current.Response;
            // Drops anything already buffered for the page, so the download holds only the table.
            response.Clear();
            response.ContentType = "application/vnd.ms-excel";
            // A fileName of "RoleMaster" gives the download name RoleMaster.xls.
            response.AddHeader("Content-Disposition", "attachment; filename=" + fileName + ".xls");
            response.Write(sb.ToString());
            response.Flush();
            // Where Mono's End does not abort the page, nothing the page renders after this is sent.
            response.SuppressContent = true;
            response.End();
        }
    }
}
