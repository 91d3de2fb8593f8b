using System;
using System.Data;
using System.Data.OleDb;
using System.Windows.Forms;
using System.IO;


namespace WoodStockImportTool
{
    /// <summary>
    /// A class that provides a number of useful methods for working with database information. This class does not give access to an underlying datastructure.
    /// </summary>
    internal class DBTool
    {
        
        public string task = "";
        public int PercentageCompletion;

        /// <summary>
        /// Gets a DataTable with all the rows of specified table in them
        /// </summary>
        /// <param name="dbpath">path to database</param>
        /// <param name="tablename">name of table to retrieve</param>
        /// <returns> an instance of datatable containing the table specified</returns>
        public DataTable GetDBTable(string dbpath, string tablename)
        {
            String connString;

            DataTable Result = new DataTable();

            connString = "Provider=Microsoft.Jet.OLEDB.4.0; Data Source=" + dbpath + ";";
            OleDbConnection Conn = new OleDbConnection(connString);
            Conn.Open();

            // The table name is bracketed here, so names containing spaces work, unlike the
            // unbracketed queries elsewhere in this class.
            OleDbCommand ResultSetComm = new OleDbCommand("SELECT * FROM [" + tablename + "]", Conn);

            OleDbDataAdapter ResultSetDataAdapter = new OleDbDataAdapter(ResultSetComm);
            try
            {
                ResultSetDataAdapter.Fill(Result);
            }
            finally
            {
                // The adapter only needs the open connection while Fill runs, so it is closed
                // straight afterwards, also when Fill fails, and the DataTable stays detached.
                Conn.Close();
            }

            return Result;
        }


        /// <summary>
        /// Gets a DataTable with all the rows returned by the given select query
        /// </summary>
        /// <param name="dbpath">path to the database file</param>
        /// <param name="SelectQuery">the select query to run</param>
        /// <returns> an instance of datatable containing the query result</returns>
        public DataTable SelectQuery(string dbpath, string SelectQuery)
        {
            String connString;

            DataTable Result = new DataTable();

            connString = "Provider=Microsoft.Jet.OLEDB.4.0; Data Source=" + dbpath + ";";
            OleDbConnection Conn = new OleDbConnection(connString);
            Conn.Open();

            OleDbCommand ResultSetComm = new OleDbCommand(SelectQuery, Conn);

            OleDbDataAdapter ResultSetDataAdapter = new OleDbDataAdapter(ResultSetComm);
            try
            {
                ResultSetDataAdapter.Fill(Result);
            }
            finally
            {
                Conn.Close();
            }

            return Result;
        }

        /// <summary>
        /// Checks if a speciffied table exists within an Access DB
        /// </summary>
        /// <param name="targetTable">Table being searched for</param>
        /// <param name="dbPath">Path to the Database</param>
        /// <returns>True if the table was found, false otherwise</returns>
        public Boolean DoesTableExistInAccessDB(string targetTable, string dbPath)
        {
            String connectionString = "Provider=Microsoft.Jet.OLEDB.4.0; Data Source=" + dbPath + ";";
            OleDbConnection con = new OleDbConnection(connectionString);

            // open the connection
            try
            {
                con.Open();
            }
            catch (Exception)
            {
                // cant open the connection. such a database does not exist
                return false;
            }

            // get the table list and their requested info;
            DataTable dtTables = con.GetOleDbSchemaTable(OleDbSchemaGuid.Tables, new object[] { null, null, null, "TABLE" });
            con.Close();
            foreach (DataRow rowDr in dtTables.Rows)
            {
                // Column 2 of the schema table is TABLE_NAME. Access names ignore case, so "areas"
                // matches "Areas".
                if (String.Compare(targetTable, rowDr[2].ToString(), StringComparison.OrdinalIgnoreCase) == 0)
                    return true;
            }

            return false;
        }


        /// <summary>
        /// Executes a query that does not return a dataset
        /// </summary>
        /// <param name="dbpath">path to database</param>
        /// <param name="NonQuery">string query</param>
        public void ExecuteNonQuery(string dbpath, string NonQuery)
        {
            String connString;
            connString = "Provider=Microsoft.Jet.OLEDB.4.0; Data Source=" + dbpath + ";";
            OleDbConnection Conn = new OleDbConnection(connString);
            Conn.Open();

            OleDbCommand NonComm = new OleDbCommand(NonQuery, Conn);

            try
            {
                NonComm.ExecuteNonQuery();
            }
            finally
            {
                Conn.Close();
            }
        }


        /// <summary>
        /// Counts the number of rows in a table
        /// </summary>
        /// <param name="dbpath">path to the database file</param>
        /// <param name="tableName">name of the table</param>
        /// <returns> the number of rows in the table</returns>
        public int CountRowsInTable(string dbpath, string tableName)
        {
            // Stays at -1 if the scalar fails or cannot be cast, which callers read as "table
            // missing".
            int numRows = -1;
            DataTable Result = new DataTable();
            String connString;

            // The name is not bracketed, so a table name containing spaces makes the count fail
            // and return -1.
            string query = "SELECT COUNT (*) FROM " + tableName;

            connString = "Provider=Microsoft.Jet.OLEDB.4.0; Data Source=" + dbpath + ";";
            OleDbConnection Conn = new OleDbConnection(connString);
            Conn.Open();

            OleDbCommand countComm = new OleDbCommand(query, Conn);

            try
            {
                // Jet returns COUNT as a 32-bit integer, which the direct unboxing cast depends
                // on.
                numRows = (int)countComm.ExecuteScalar();
            }
            catch (Exception exp)
            {
                string errMess = "While counting the rows in " + tableName + " in database " + dbpath + " this error occured: ";
                errMess += exp.Message;
                Console.WriteLine(errMess);
            }

            Conn.Close();

            return numRows;
        }


       /// <summary>
       /// This function was used when we copied the template and cleared out the values in the past
       /// it was compacting the database to prevent errors.
       /// </summary>
       /// <param name="MSAccessDBPath">path to the database file</param>
        public void CompactAccessDB(String MSAccessDBPath)
        {
            CompactAccessDB("Provider=Microsoft.Jet.OLEDB.4.0; Data Source=" + MSAccessDBPath + ";", MSAccessDBPath);
         }

        /// <summary>
        /// Compacts the database into a temporary file and moves it back in place of the original
        /// </summary>
        /// <param name="connectionString">connection string of the database to compact</param>
        /// <param name="mdwfilename">path to the database file</param>
        private static void CompactAccessDB(string connectionString, string mdwfilename)
        {
            object JetEngine = Activator.CreateInstance(Type.GetTypeFromProgID("JRO.JetEngine"));
            // Compacts into a new temporary file beside the database, on the same drive, so that
            // the replace below keeps the original until the compacted copy is in place.
            string tempdb = Path.Combine(Path.GetDirectoryName(Path.GetFullPath(mdwfilename)), Guid.NewGuid().ToString() + ".mdb");
            object[] args = new object[] { connectionString, "Provider=Microsoft.Jet.OLEDB.4.0;Data Source=" + tempdb + ";Jet OLEDB:Engine Type=5" };
            //Compact Access Database(MDW)
            JetEngine.GetType().InvokeMember("CompactDatabase", System.Reflection.BindingFlags.InvokeMethod, null, JetEngine, args);
            //Replace Old Database(MDW) with Compact Access Database(MDW)
            System.IO.File.Replace(tempdb, mdwfilename, null);
            //Release Resources  
            System.Runtime.InteropServices.Marshal.ReleaseComObject(JetEngine);
            JetEngine = null;
        }


    }
}
