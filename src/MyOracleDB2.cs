/*
 * Holds one shared Oracle connection, opened when the singleton is first created, using the
 * MySysInfo user, password and server on port 1521. It uses that connection to run a stored
 * procedure that takes a manufacturer, a box and an employee number. Instance creates the object
 * lazily. CloseConnection closes the link, and ExecuteCmd reopens it when it finds it closed.
 */
using System;
using System.Data;
using System.Security;
using Devart.Data.Oracle;

namespace yStock
{
    class MyOracleDB2
    {
        private static OracleConnection connection;

        private static MyOracleDB2 instance;
        public static MyOracleDB2 Instance
        {
            get
            {
                // If Open throws in the constructor, instance stays null and the next read tries
                // again.
                if (instance == null)
                {
                    instance = new MyOracleDB2();
                }
                return instance;
            }
        }

        public MyOracleDB2()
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
        /// 关闭连接
        /// </summary>
        public void CloseConnection()
        {
            // Does nothing when there is no connection or it is not open.
            if (connection != null)
                if (connection.State == ConnectionState.Open)
                    connection.Close();
        }

        /// <summary>
        /// 提交分装
        /// </summary>
        /// <param name="strMfg">厂商</param>
        /// <param name="strBox">箱号</param>
        /// <param name="strUserNo">工号</param>
        /// <returns></returns>
        public bool ExecuteCmd(string strMfg, string strBox, string strUserNo)
        {
            try
            {
                OracleCommand cmd = new OracleCommand("it.inv_transaction.spread_out_bac", connection);
                cmd.CommandType = CommandType.StoredProcedure;

                OracleParameter pMfgno = cmd.Parameters.Add("vmfg_no", OracleDbType.VarChar);
                pMfgno.Direction = ParameterDirection.Input;

                OracleParameter pPacking = cmd.Parameters.Add("vpacking", OracleDbType.VarChar);
                pPacking.Direction = ParameterDirection.Input;

                OracleParameter pEmployeeNo = cmd.Parameters.Add("vemployee_no", OracleDbType.VarChar);
                pEmployeeNo.Direction = ParameterDirection.Input;

                pMfgno.Value = strMfg;
                pPacking.Value = strBox;
                pEmployeeNo.Value = strUserNo;

                // A connection closed by CloseConnection is reopened here before the call.
                if (connection.State == ConnectionState.Closed)
                {
                    connection.Open();
                }
                cmd.ExecuteNonQuery();
                // Returns true or throws; it never returns false.
                return true;
            }
            catch (OracleException ex)
            {
                throw ex;
            }
            catch (Exception ex)
            {
                // Non-Oracle errors are rethrown as a plain Exception carrying only the message,
                // so callers see either OracleException or Exception.
                throw new Exception(ex.Message);
            }
        }
    }
}
