/*
 * Runs OleDb queries and commands against connection strings supplied by the caller, and creates
 * an Access database file on first use. Instance hands out one lazily created helper.
 * CreateDataBase uses ExecuteCommand for both its table scripts and its seed rows, so every seed
 * value goes in as a parameter.
 */
using System;
using System.Data;
using System.Data.Common;
using System.Data.OleDb;
using System.IO;
using System.Linq;
using System.Reflection;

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
                // On success the connection belongs to the reader: CommandBehavior.CloseConnection
                // closes it when the caller closes the reader.
                return new OleDbCommand(sql, connection).ExecuteReader(CommandBehavior.CloseConnection);
            }
            catch
            {
                // Only the failure path disposes here, since no reader exists to close the
                // connection.
                connection.Dispose();
                throw;
            }
        }

        /// <summary>
        /// 执行增删改，有行受影响时返回 true；values 依次填入 sql 中的 ? 参数
        /// </summary>
        public bool ExecuteCommand(string sql, string connString, params object[] values)
        {
            using (var connection = new OleDbConnection(connString))
            using (var command = new OleDbCommand(sql, connection))
            {
                // OleDb parameters are positional, so values are matched to the ? marks in order
                // and parameter names are not used.
                command.Parameters.AddRange(values.Select(value => new OleDbParameter { Value = value }).ToArray());
                connection.Open();
                return command.ExecuteNonQuery() > 0;
            }
        }

        /// <summary>
        /// 程序目录下（连接字符串的 |DataDirectory|）的库文件不存在时，用 ADOX 建库，执行建表语句，
        /// 再插入旁边同名 .txt 数据文件（有则插入）的各行：表名和各列的值（按建表的列序），以 Tab 分隔
        /// </summary>
        public void CreateDataBase(string dataBase, params string[] createTableSqls)
        {
            string fileName = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, dataBase);
            // An existing file is left as it is, so seed rows are loaded only when the file is
            // first created.
            if (File.Exists(fileName))
            {
                return;
            }
            string connString = "Provider=Microsoft.Jet.OLEDB.4.0;Data Source=" + fileName;
            var catalogType = Type.GetTypeFromProgID("ADOX.Catalog");
            // Late-bound COM call: Create makes the empty database file and returns a connection,
            // which is closed at once before the OleDb commands open their own.
            var connection = catalogType.InvokeMember("Create", BindingFlags.InvokeMethod, null, Activator.CreateInstance(catalogType), new object[] { connString });
            connection.GetType().InvokeMember("Close", BindingFlags.InvokeMethod, null, connection, null);
            foreach (string sql in createTableSqls)
            {
                ExecuteCommand(sql, connString);
            }
            string dataFile = Path.ChangeExtension(fileName, ".txt");
            // A missing data file gives no rows. Example: the line Grade, tab, 1, tab, First
            // becomes insert into Grade values (?,?) with the strings 1 and First as parameters.
            foreach (string[] row in (File.Exists(dataFile) ? File.ReadAllLines(dataFile) : new string[0]).Select(line => line.Split('\t')))
            {
                ExecuteCommand("insert into " + row[0] + " values (" + string.Join(",", row.Skip(1).Select(value => "?")) + ")", connString, row.Skip(1).ToArray());
            }
        }
    }
}
