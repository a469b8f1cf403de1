using System.Data;
using System.Data.Common;
using System.Data.OleDb;

namespace TalmeRen.Utilities
{
    /// <summary>
    /// Access 数据库操作类(OleDb，连接字符串由调用方给出)
    /// </summary>
    public class AccessDBHelper
    {
        private static AccessDBHelper instance;

        /// <summary>
        /// 实例
        /// </summary>
        public static AccessDBHelper Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = new AccessDBHelper();
                }
                return instance;
            }
        }

        /// <summary>
        /// 查询，返回的读取器关闭时一并关闭连接
        /// </summary>
        public DbDataReader ExecuteReader(string sql, string connString)
        {
            var connection = new OleDbConnection(connString);
            try
            {
                connection.Open();
                return new OleDbCommand(sql, connection).ExecuteReader(CommandBehavior.CloseConnection);
            }
            catch
            {
                connection.Dispose();
                throw;
            }
        }

        /// <summary>
        /// 执行增删改，有行受影响时返回 true
        /// </summary>
        public bool ExecuteCommand(string sql, string connString)
        {
            using (var connection = new OleDbConnection(connString))
            using (var command = new OleDbCommand(sql, connection))
            {
                connection.Open();
                return command.ExecuteNonQuery() > 0;
            }
        }
    }
}
