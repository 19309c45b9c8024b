/*
 * Opens a new SQLite connection for every call and disposes it when the call ends. Fill, Scalar
 * and Execute each build a command, bind values by position and run it. The first Open in the
 * process checks whether the database holds any schema objects and runs the script when it holds
 * none. Parameters produces placeholder lists whose names match what Command binds, so callers can
 * build IN and VALUES lists.
 */
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Data;
using System.IO;
using System.Web.Hosting;
using Mono.Data.Sqlite;

namespace CeaseFireLibrary
{
    // The SQLite database named by the "Security" connection string; a new, empty one gets App_Data/Security.sql.
    internal static class Db
    {
        /// <summary>
        /// Guards the one-time schema check. The flag is read and set only inside this lock.
        /// </summary>
        private static readonly object schemaLock = new object();
        /// <summary>
        /// Set once the check has run, whether or not the script was needed. If the script throws,
        /// the flag stays false and the next Open tries again. A database emptied later in the same
        /// process is not seeded again.
        /// </summary>
        private static bool schemaChecked;

        internal static DataSet Fill(string sql, params object[] values)
        {
            DataSet ds = new DataSet();
            using (SqliteConnection connection = Open())
            using (SqliteDataAdapter adapter = new SqliteDataAdapter(Command(connection, sql, values)))
            {
                // The adapter fills a table it names "Table", so callers read it as Tables[0].
                adapter.Fill(ds);
            }
            return ds;
        }

        internal static object Scalar(string sql, params object[] values)
        {
            using (SqliteConnection connection = Open())
            {
                // Gives the first column of the first row. When no row matches, the caller gets
                // null.
                return Command(connection, sql, values).ExecuteScalar();
            }
        }

        internal static int Execute(string sql, params object[] values)
        {
            using (SqliteConnection connection = Open())
            {
                // Gives the number of rows affected; callers test it with > 0.
                return Command(connection, sql, values).ExecuteNonQuery();
            }
        }

        // Values are bound as @p0, @p1, ...; GUIDs are kept as text.
        private static SqliteCommand Command(SqliteConnection connection, string sql, object[] values)
        {
            SqliteCommand command = new SqliteCommand(sql, connection);
            for (int i = 0; i < values.Length; i++)
            {
                // The name follows the array position, so SQL must use @p0 for values[0], @p1 for
                // values[1], and so on. For example, (sql, id, "HR") binds @p0 = id's text and @p1
                // = "HR".
                command.Parameters.AddWithValue("@p" + i, values[i] is Guid ? values[i].ToString() : values[i]);
            }
            return command;
        }

        internal static string Parameters(int first, int count)
        {
            List<string> names = new List<string>();
            for (int i = first; i < first + count; i++)
            {
                names.Add("@p" + i);
            }
            return string.Join(", ", names);
        }

        private static SqliteConnection Open()
        {
            SqliteConnection connection = new SqliteConnection(ConfigurationManager.ConnectionStrings["Security"].ConnectionString);
            connection.Open();
            // Other requests wait here until the script has finished, so none of them gets a
            // connection to a half-built schema.
            lock (schemaLock)
            {
                if (!schemaChecked)
                {
                    // sqlite_master lists every table, index, view and trigger, so a count of zero
                    // means a new, empty database.
                    if (Convert.ToInt64(new SqliteCommand("SELECT COUNT(*) FROM sqlite_master", connection).ExecuteScalar()) == 0)
                    {
                        // The whole text of the script file is run as one command.
                        new SqliteCommand(File.ReadAllText(HostingEnvironment.MapPath("~/App_Data/Security.sql")), connection).ExecuteNonQuery();
                    }
                    schemaChecked = true;
                }
            }
            return connection;
        }
    }
}
