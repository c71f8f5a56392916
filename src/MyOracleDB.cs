/*
 * Lazily created holder of one Oracle connection opened from the MySysInfo settings, with helpers
 * that run SQL text either as a query filled into a DataSet or as a command that returns the
 * affected row count.
 */
using System;
using System.Data;
using Devart.Data.Oracle;

namespace yStock
{
    class MyOracleDB
    {
        /// <summary>
        /// Static and shared by every caller; each new MyOracleDB replaces it with a freshly opened
        /// connection.
        /// </summary>
        private static OracleConnection connection;

        private static MyOracleDB instance;
        public static MyOracleDB Instance
        {
            get
            {
                // If the constructor throws, instance is never assigned and stays null, so the
                // next Instance read tries to connect again.
                if (instance == null)
                {
                    instance = new MyOracleDB();
                }
                return instance;
            }
        }

        /// <summary>
        /// 连接数据库；连接不上时抛出 OracleException，下次取用时重新连接
        /// </summary>
        public MyOracleDB()
        {
            connection = new OracleConnection();
            connection.UserId = MySysInfo.DBUser;
            connection.Password = MySysInfo.DBPassword;
            connection.Server = MySysInfo.DBServer;
            connection.Port = 1521;
            connection.Sid = "oracle";
            connection.Open();
        }

        /// <summary>
        /// 查询
        /// </summary>
        public DataSet ExecuteQuery(string strSql)
        {
            DataSet ds = new DataSet();
            new OracleDataAdapter(new OracleCommand(strSql, connection)).Fill(ds);
            return ds;
        }

        /// <summary>
        /// 查询，连接已关闭时先重新打开
        /// </summary>
        public DataSet ExecuteQuery2(string strSql)
        {
            // Only Closed is reopened; any other state is passed on as it is.
            if (connection.State == ConnectionState.Closed)
            {
                connection.Open();
            }
            return ExecuteQuery(strSql);
        }

        /// <summary>
        /// 执行
        /// </summary>
        public int ExecuteCmd(string strSql)
        {
            // Returns the affected-row count from ExecuteNonQuery.
            return new OracleCommand(strSql, connection).ExecuteNonQuery();
        }
    }
}
