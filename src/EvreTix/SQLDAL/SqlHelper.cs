/*
 * Runs one SQL text against the SQLite database named by the EvreTix connection string and returns
 * every result row in a DataTable, with a new connection for each call.
 */
using System;
using System.Configuration;
using System.Data;
using Mono.Data.Sqlite;

namespace EvreTix.SQLDAL
{
    /// <summary>
    /// 在站点的数据库上执行带参数的查询，参数依次为 @p0、@p1……
    /// </summary>
    public static class SqlHelper
    {
        public static DataTable ExecuteTable(string sql, params object[] values)
        {
            using (SqliteConnection conn = new SqliteConnection(ConfigurationManager.ConnectionStrings["EvreTix"].ConnectionString))
            using (SqliteCommand cmd = new SqliteCommand(sql, conn))
            {
                for (int i = 0; i < values.Length; i++)
                {
                    // Value i binds to @pi, so the SQL must name @p0, @p1 … in the order the
                    // values are passed.
                    cmd.Parameters.AddWithValue("@p" + i, values[i]);
                }
                DataTable dt = new DataTable();
                // Fill opens the closed connection itself and closes it again.
                new SqliteDataAdapter(cmd).Fill(dt);
                return dt;
            }
        }
    }
}
