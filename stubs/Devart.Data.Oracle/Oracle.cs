// Stand-in for Devart.Data.Oracle, with only the members yStock calls. Each call is handed on to
// MariaDB (sql_mode=ORACLE, see stubs/start.sh) through MySqlConnector; as in Oracle, a session's
// current schema is its user's. Server errors come out as OracleException.
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using MySqlConnector;

namespace Devart.Data.Oracle
{
    public enum OracleDbType { VarChar }

    public class OracleException : DbException
    {
        public OracleException(MySqlException inner) : base(inner.Message, inner) { }
    }

    public class OracleConnection
    {
        internal MySqlConnection Inner = new MySqlConnection();

        public string UserId { get; set; }
        public string Password { get; set; }
        public string Server { get; set; }
        public int Port { get; set; }
        public string Sid { get; set; }

        public ConnectionState State
        {
            get { return Inner.State; }
        }

        /// <summary>
        /// Sid is never read in this stub, which opens the database named after UserId; in Devart's
        /// OracleConnection, Sid names the Oracle instance to connect to.
        /// </summary>
        public void Open()
        {
            Inner.ConnectionString = new MySqlConnectionStringBuilder
            {
                Server = Server,
                Port = (uint)Port,
                UserID = UserId,
                Password = Password,
                Database = UserId,
                ConvertZeroDateTime = true
            }.ConnectionString;
            try
            {
                Inner.Open();
            }
            catch (MySqlException ex)
            {
                throw new OracleException(ex);
            }
        }

        public void Close()
        {
            Inner.Close();
        }
    }

    public class OracleParameter
    {
        internal string ParameterName;
        /// <summary>
        /// Direction is never read in this stub, so an output parameter's Value is not filled after
        /// the call, unlike Devart's provider, which writes output values back.
        /// </summary>
        public ParameterDirection Direction { get; set; }
        public object Value { get; set; }
    }

    public class OracleParameterCollection : List<OracleParameter>
    {
        public OracleParameter Add(string name, OracleDbType type)
        {
            OracleParameter p = new OracleParameter { ParameterName = name };
            Add(p);
            return p;
        }
    }

    public class OracleCommand
    {
        private readonly string text;
        private readonly OracleConnection connection;

        public OracleCommand(string text, OracleConnection connection)
        {
            this.text = text;
            this.connection = connection;
            CommandType = CommandType.Text;
        }

        public CommandType CommandType { get; set; }

        public OracleParameterCollection Parameters { get; } = new OracleParameterCollection();

        // A stored procedure is called by name with its parameters in order.
        internal MySqlCommand ToMySql()
        {
            MySqlCommand cmd = new MySqlCommand(text, connection.Inner);
            if (CommandType == CommandType.StoredProcedure)
            {
                List<string> names = new List<string>();
                foreach (OracleParameter p in Parameters)
                {
                    names.Add("@" + p.ParameterName);
                    cmd.Parameters.AddWithValue("@" + p.ParameterName, p.Value);
                }
                cmd.CommandText = "call " + text + "(" + string.Join(",", names) + ")";
            }
            return cmd;
        }

        public int ExecuteNonQuery()
        {
            try
            {
                return ToMySql().ExecuteNonQuery();
            }
            catch (MySqlException ex)
            {
                throw new OracleException(ex);
            }
        }
    }

    public class OracleDataAdapter
    {
        private readonly OracleCommand command;

        public OracleDataAdapter(OracleCommand command)
        {
            this.command = command;
        }

        public int Fill(DataSet dataSet)
        {
            try
            {
                return new MySqlDataAdapter(command.ToMySql()).Fill(dataSet);
            }
            catch (MySqlException ex)
            {
                throw new OracleException(ex);
            }
        }
    }
}
