using System;
using System.Data;
using System.Data.OleDb;

namespace WoodStockImportTool
{
    /// <summary>
    /// A class that fascilitates to transfer information between a database and application. One instance of this class is neccesary per table within a database.
    /// </summary>
    internal class AccessTableConnection
    {
        private int RowsInTable;        // num rows in the table
        private string path;            // path to the database
        private string table;           // name of the table
        private string connection_string;   // connection string to database
        private string query;           // sql query

        private OleDbConnection      Connection;    // database connection
        private OleDbDataAdapter     accessOleAdapter;   // adapter that facilitates communication between database and application
        private OleDbCommandBuilder  myCB;       // used to update the database
        private DataTable AccessTable;      // table that stores the db data in memory
        public string task = "";            // message describing the activity taking place
        DBTool dbt;             // db tool class for general database access
        private WoodStock woodStock;    // reference to the calling class
        private int rowNum;             // the number of the row that is currently being worked on
        private int numrows;                // the total number of rows to work on 
        private int PercentageCompletion;   // the current progress percentage of the job

        /// <summary>
        /// Constructor 
        /// </summary>
        /// <param name="path">path to database file</param>
        /// <param name="table">name of database table</param>
        public AccessTableConnection(string path, string table, WoodStock woodStock)
        {
            // standard variables
            try
            {
                this.path = path;
                this.table = table;
                this.woodStock = woodStock;

                // instantiate class variables
                dbt = new DBTool();
                AccessTable = new DataTable(table);

                connection_string = "Provider=Microsoft.Jet.OLEDB.4.0; Data Source=" + path + ";";
                query = "Select * FROM (" + table + ")";
                Connection = new OleDbConnection(connection_string);
                accessOleAdapter = new OleDbDataAdapter(query, Connection);
                myCB = new OleDbCommandBuilder(accessOleAdapter);
                // Returns -1 when the count query fails, which is how a missing or misnamed table
                // is detected just below.
                RowsInTable = dbt.CountRowsInTable(path, table);

                // create an event handler to handle row level events
                accessOleAdapter.RowUpdated += new OleDbRowUpdatedEventHandler(this.OnRowUpdated);

                // open connection to database
                Connection.Open();

                rowNum = 0;
                numrows = 0;

                // A missing table does not abort construction; the instance still exists, and
                // FillTable will fail later on the same query.
                if (RowsInTable == -1)
                {
                    woodStock.updateMessage("Failed to find " + table + " the import will not be complete. Please ensure your tables have been named correctly as follows: Areas, Yields, Transitions, Actions, Themes, Schedule");
                }
            }
            catch (Exception)           // in case the table wasn't found
            {
                // Any failure here leaves the connection fields partly set, so later calls on this
                // instance may throw.
                woodStock.updateMessage("Failed to find " + table + " the import will not be complete...Exiting Sorry");
            }
        }

        /// <summary>
        /// Closes the connection to the database
        /// </summary>
        public void CloseConnection()
        {
            Connection.Close();
        }

        /// <summary>
        /// Receives all data from the underlying datastructure over to the application
        /// </summary>
        /// <returns> The DataTable containing the info in the database</returns>
        public DataTable FillTable()
        {
            task = " Retrieving " + RowsInTable + " Rows of data from database: " + path + " table: " + table;
            woodStock.updateTask(task);
            // Fill appends rows to AccessTable, so calling this twice on one instance duplicates
            // the rows unless the keys let them merge.
            accessOleAdapter.Fill(AccessTable);
            task = "";
            return AccessTable;
        }

        /// <summary>
        /// Updates the database with the new information
        /// </summary>
        public void Update()
        {
            // GetChanges returns null when nothing was added, modified or deleted, so an unchanged
            // table skips the update entirely.
            DataTable dtRowsChanged = AccessTable.GetChanges();
            if (dtRowsChanged != null)
            {
                numrows = dtRowsChanged.Rows.Count;
                rowNum = 0;
                if (numrows > 0)
                {
                    task = "Updating " + numrows + " rows of data in database: " + path + " table: " + table;
                    woodStock.updateTask(task);
                    // AccessTable itself is passed, so the rows written are accepted and a later
                    // Update does not send them again.
                    accessOleAdapter.Update(AccessTable);
                    task = "";
                }
            }
        }

        /// <summary>
        /// Method to handle row events to allow user to watch the progress of the update row by row
        /// </summary>
        /// <param name="sender"> the caller</param>
        /// <param name="args"> any arguments need to process event </param>
        protected void OnRowUpdated(object sender, OleDbRowUpdatedEventArgs args)
        {
            // rowNum is reset at the start of each Update.
            rowNum++;

            if (numrows > 0)
            {
                // Float division gives a whole percentage, so for 37 of 150 rows the result is
                // (int)(0.2467 * 100) = 24.
                PercentageCompletion = (int)(((float)rowNum / numrows) * 100d);
                woodStock.updateProgress(PercentageCompletion);
            }
        }

    }
}
