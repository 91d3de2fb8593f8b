// Stand-in for the Jet OLE DB provider (Provider=Microsoft.Jet.OLEDB.4.0), a Windows component that
// can't be had here. It holds only the System.Data.OleDb members that AccessTableConnection and DBTool
// call, and each hands on to SQLite through Mono.Data.Sqlite: a .mdb file here is a SQLite database
// file. The build compiles it in only where it is not on Windows.
using System;
using System.Data;
using System.Data.Common;
using Mono.Data.Sqlite;

namespace System.Data.OleDb
{
    public static class OleDbSchemaGuid
    {
        public static readonly Guid Tables = Guid.NewGuid();
    }

    public class OleDbConnection
    {
        internal SqliteConnection Inner;

        public OleDbConnection(string connectionString)
        {
            DbConnectionStringBuilder jet = new DbConnectionStringBuilder();
            jet.ConnectionString = connectionString;
            SqliteConnectionStringBuilder sqlite = new SqliteConnectionStringBuilder();
            sqlite.DataSource = jet["Data Source"].ToString();
            // Jet opens only a file that exists; it does not make a new one.
            sqlite.FailIfMissing = true;
            Inner = new SqliteConnection(sqlite.ConnectionString);
        }

        public void Open()
        {
            Inner.Open();
        }

        public void Close()
        {
            Inner.Close();
        }

        /// <summary>
        /// The Tables schema: the user tables, with TABLE_NAME in column 2, as Jet lists them
        /// </summary>
        public DataTable GetOleDbSchemaTable(Guid schema, object[] restrictions)
        {
            string[] sqliteRestrictions = new string[restrictions.Length];
            for (int i = 0; i < restrictions.Length; i++)
                sqliteRestrictions[i] = restrictions[i] == null ? null : restrictions[i].ToString().ToLowerInvariant();
            return Inner.GetSchema("Tables", sqliteRestrictions);
        }
    }

    public class OleDbCommand
    {
        internal SqliteCommand Inner;

        public OleDbCommand(string commandText, OleDbConnection connection)
        {
            Inner = new SqliteCommand(commandText, connection.Inner);
        }

        public int ExecuteNonQuery()
        {
            return Inner.ExecuteNonQuery();
        }

        public object ExecuteScalar()
        {
            object result = Inner.ExecuteScalar();
            // Jet gives COUNT as a 32-bit integer; SQLite gives every integer as 64-bit.
            if (result is long)
                return Convert.ToInt32(result);
            return result;
        }
    }

    public delegate void OleDbRowUpdatedEventHandler(object sender, OleDbRowUpdatedEventArgs e);

    public class OleDbRowUpdatedEventArgs : RowUpdatedEventArgs
    {
        public OleDbRowUpdatedEventArgs(DataRow dataRow, IDbCommand command, StatementType statementType, DataTableMapping tableMapping)
            : base(dataRow, command, statementType, tableMapping)
        {
        }
    }

    public class OleDbDataAdapter
    {
        internal SqliteDataAdapter Inner;

        // Raised once for each row that Update writes
        public event OleDbRowUpdatedEventHandler RowUpdated;

        public OleDbDataAdapter(string selectCommandText, OleDbConnection selectConnection)
            : this(new OleDbCommand(selectCommandText, selectConnection))
        {
        }

        public OleDbDataAdapter(OleDbCommand selectCommand)
        {
            Inner = new SqliteDataAdapter(selectCommand.Inner);
            Inner.RowUpdated += delegate(object sender, RowUpdatedEventArgs e)
            {
                if (RowUpdated != null)
                    RowUpdated(this, new OleDbRowUpdatedEventArgs(e.Row, e.Command, e.StatementType, e.TableMapping));
            };
        }

        public int Fill(DataTable dataTable)
        {
            return Inner.Fill(dataTable);
        }

        public int Update(DataTable dataTable)
        {
            return Inner.Update(dataTable);
        }
    }

    public class OleDbCommandBuilder
    {
        private SqliteCommandBuilder inner;

        // Gives the adapter the INSERT, UPDATE and DELETE commands for its select's table
        public OleDbCommandBuilder(OleDbDataAdapter adapter)
        {
            inner = new SqliteCommandBuilder(adapter.Inner);
        }
    }
}
