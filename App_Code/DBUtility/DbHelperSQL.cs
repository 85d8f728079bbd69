/*
 * Static SQL Server helper that all the data classes go through. Each public call opens a fresh
 * connection from the appSettings ConnectionString, builds the command in PrepareCommand, runs it,
 * clears the command's parameters and disposes both, so no connection outlives a call. Query and
 * RunProcedure share Fill and differ only in command type and table name.
 */
using System;
using System.Configuration;
using System.Data;
using System.Data.SqlClient;

namespace QUATENEX.DBUtility
{
    /// <summary>
    /// 数据访问基础类（基于SQL Server）
    /// </summary>
    public abstract class DbHelperSQL
    {
        //数据库连接字符串（web.config 的 appSettings：ConnectionString）
        public static string connectionString = ConfigurationManager.AppSettings["ConnectionString"];

        /// <summary>
        /// 执行SQL语句，返回影响的记录数
        /// </summary>
        public static int ExecuteSql(string SQLString, params SqlParameter[] cmdParms)
        {
            using (SqlConnection connection = new SqlConnection(connectionString))
            using (SqlCommand cmd = PrepareCommand(connection, SQLString, CommandType.Text, cmdParms))
            {
                int rows = cmd.ExecuteNonQuery();
                // Clearing detaches the SqlParameter objects. SqlClient refuses a parameter that
                // another command's collection still holds, so without this the same instances
                // could not be reused.
                cmd.Parameters.Clear();
                return rows;
            }
        }

        /// <summary>
        /// 执行查询，返回第一行第一列（没有或为 DBNull 时返回 null）
        /// </summary>
        public static object GetSingle(string SQLString, params SqlParameter[] cmdParms)
        {
            using (SqlConnection connection = new SqlConnection(connectionString))
            using (SqlCommand cmd = PrepareCommand(connection, SQLString, CommandType.Text, cmdParms))
            {
                object obj = cmd.ExecuteScalar();
                cmd.Parameters.Clear();
                // ExecuteScalar gives null when there are no rows and DBNull for a NULL value.
                // Both become null, so callers need only one check. After an insert followed by
                // select @@IDENTITY, this returns the new id.
                return (obj == null || obj == DBNull.Value) ? null : obj;
            }
        }

        /// <summary>
        /// 是否存在（select count(*) 的结果大于 0）
        /// </summary>
        public static bool Exists(string strSql, params SqlParameter[] cmdParms)
        {
            object obj = GetSingle(strSql, cmdParms);
            // For example, a count(*) query returning 3 gives true, while 0 or no value gives
            // false.
            return obj != null && Convert.ToInt32(obj) > 0;
        }

        /// <summary>
        /// 执行查询语句，返回DataSet
        /// </summary>
        public static DataSet Query(string SQLString, params SqlParameter[] cmdParms)
        {
            // Results land in a table named "ds", which callers read as Tables[0].
            return Fill(SQLString, CommandType.Text, cmdParms, "ds");
        }

        /// <summary>
        /// 执行存储过程，返回DataSet（输出参数在返回后可读）
        /// </summary>
        public static DataSet RunProcedure(string storedProcName, SqlParameter[] parameters, string tableName)
        {
            // Callers read output values from the same SqlParameter objects after this returns, as
            // PBClass.ReturnPageList does.
            return Fill(storedProcName, CommandType.StoredProcedure, parameters, tableName);
        }

        private static DataSet Fill(string cmdText, CommandType cmdType, SqlParameter[] cmdParms, string tableName)
        {
            using (SqlConnection connection = new SqlConnection(connectionString))
            using (SqlCommand cmd = PrepareCommand(connection, cmdText, cmdType, cmdParms))
            {
                DataSet ds = new DataSet();
                // PrepareCommand has already opened the connection, so the adapter leaves it open.
                // The using block closes it.
                new SqlDataAdapter(cmd).Fill(ds, tableName);
                cmd.Parameters.Clear();
                return ds;
            }
        }

        private static SqlCommand PrepareCommand(SqlConnection conn, string cmdText, CommandType cmdType, SqlParameter[] cmdParms)
        {
            SqlCommand cmd = new SqlCommand(cmdText, conn);
            cmd.CommandType = cmdType;
            // The array must not be null; a params call with no arguments passes an empty one.
            // Each parameter is attached exactly once per command.
            foreach (SqlParameter parameter in cmdParms)
            {
                //未赋值的输入参数以 DBNull 传入
                if (parameter.Direction != ParameterDirection.Output && parameter.Value == null)
                {
                    // For example, ZhuanTi_Intro.Add's unset @ID has a null Value and is sent as
                    // DBNull. Output parameters are left alone so the server can fill them.
                    parameter.Value = DBNull.Value;
                }
                cmd.Parameters.Add(parameter);
            }
            // The connection opens only after the parameters are attached. Closing it belongs to
            // the caller's using block.
            conn.Open();
            return cmd;
        }
    }
}
