using System;
using System.Data;

using System.Threading;
using System.IO;

using System.Collections;
using System.Collections.Generic;

using System.Diagnostics;

using System.Management;  // used to calculate disk space
using Global;

namespace WoodStockImportTool
{
    /// <summary>
    /// This class deals with all parts of the import and export process.
    /// </summary>
	public class WoodStock
    {
        // number of Dist Classifiers As and Bs
        private int numClassifiers;
        /// <summary>
        /// Read from the data model during import; it does not drive any logic in this class.
        /// </summary>
        private int ageClassNum;

        // The sets of data to work with
        private DataSet newDataSet;
        /// <summary>
        /// Holds the output tables read back from the output database after the transformed data
        /// has been merged in.
        /// </summary>
        private DataSet destDataSet;

        // the file read in
        private string inputPath;

        // the file that is to be exported
        public string outputPath;

        // names to work with in the database connection and queries
        private string[] importNames = { "Actions", "Areas", "Yields", "Themes", "Transitions", "Schedule"};
        private string[] exportNames;
        private string[] exportConst={"SIT_AgeClasses", "SIT_Transitions", "SIT_Yields","SIT_Inventory","SIT_Events", "SIT_DisturbanceTypes", "SIT_Classifiers"};
        private ArrayList AexportNames;

        public event TaskMessage taskMessage;
        public event Message message;
        public event SetProgress setProgress;
        public event PauseAndPrompt pauseAndPrompt;
        public event TableChanged tableChanged;

        // the connections to the access tables being worked on
        private AccessTableConnection[] tableConnections;



        public WoodStock()
        {
            // Resource strings are looked up on this thread, so the UI culture is set before any
            // message is raised.
            Thread.CurrentThread.CurrentUICulture = StringUtilities.ci;
        }

        /// <summary>
        /// Wrapper for doing an import
        /// </summary>
        /// <param name="inputPath">path to the source db</param>
        /// <param name="type">an int for the type of process </param>
        /// <param name="inputTables">the tables to import</param>
        /// <param name="box">whether or not a treatment area was used</param>
        /// <returns>True if the import was successful, false if not</returns>
        public bool startImport(string inputPath, int type, ArrayList inputTables, bool box)
        {
            // exportNames is derived from the selected input tables in one fixed order, and export
            // indexes tableConnections by that same order.
            AexportNames = addOutputNames(inputTables);
            exportNames = AexportNames.ToArray(typeof(string)) as string[];
 
            this.inputPath = inputPath;
            // Uses this.inputPath inside, so the field must be set on the line above before this
            // call.
            calculateFileSize(this.inputPath);
            newDataSet = Import(inputTables, this.inputPath);
            if (newDataSet == null)
                return false;
            // This local shadows the destDataSet field; Transform fills this local, which is
            // merged into the field later.
            DataSet destDataSet = new DataSet();

            // Get list of available themes from the newDataSet
            List<string> availableThemes = new List<string>();
            //find the available Themes
            int old = -1;
            int id;
            // THEMES rows are grouped by the id in column 0. Only the first row of each id adds
            // its name from column 3, which assumes rows with the same id are adjacent.
            foreach (DataRow dr in newDataSet.Tables["THEMES"].Rows)
            {
                id = Convert.ToInt32(dr[0]);
                if (id != old)
                {
                    old = id;
                    availableThemes.Add(dr[3].ToString());
                }
            }
            FormSelectSpeciesTheme selectTheme = new FormSelectSpeciesTheme(availableThemes);
            // Modal, so the transform does not start until a species theme has been chosen.
            selectTheme.ShowDialog();

            int speciesThemeSelectionIndex = selectTheme.SpeciesThemeIndex;
            DataModel dm = new DataModel(newDataSet, destDataSet, exportConst);
            // DataModel adds no tables when it cannot read Themes or Yields.
            if (destDataSet.Tables.Count == 0)
                return false;
            this.numClassifiers = dm.getClassifierNum();
            this.ageClassNum = dm.getAgeClassNum();
            Transform transform = new Transform(this, newDataSet, destDataSet, dm.getPeriodSize(),
                dm.getClassifierNum(), exportConst,this.inputPath,type, inputTables, speciesThemeSelectionIndex);
            // The source data is released before cloning, so the large input set is not held while
            // the output file is built.
            newDataSet = null;
            GC.Collect();
            GC.WaitForPendingFinalizers();
            // When box is false, the original input file itself becomes the output target.
            outputPath = CloneTemplateDb(this.inputPath, box);
            if (outputPath == null)
                return false;
            if (!generateOutputColumns(outputPath, exportConst, destDataSet))
            {
                updateMessage(StringUtilities.GetStringResource("witLockedDataBase"));
                return false;
            }

            // Replaces tableConnections with connections to the output tables, which is what
            // export later updates.
            this.destDataSet = Import(AexportNames, outputPath);
            if (this.destDataSet == null)
                return false;
            try
            {
                // preserveChanges is false and missing columns are added, so the merged rows show
                // as changes that Update writes back.
                this.destDataSet.Merge(destDataSet, false, MissingSchemaAction.Add);
            }
            catch (Exception exp)
            {
                // A failed merge is reported and stops the import before export.
                updateTask("Error during the DataBase merging you must try again " + exp.Message);
                updateMessage(StringUtilities.GetStringResource("witMergingError"));
                return false;
            }
            
            try
            {
                export(exportNames);
            }
            catch (Exception exp)
            {
                updateTask("Update Failed please restart : " + exp.StackTrace);
                updateMessage(StringUtilities.GetStringResource("witUpdateFailed"));
                return false;
            }
           
            
            return true;
        }

 

        /// <summary>
        /// This method copies and clears the database in the same folder as the original
        /// </summary>
        /// <returns> A string of that full path + Output to the new db file, or null when the copy fails</returns>
        public string CloneTemplateDb(string inputPath, Boolean box)
        {
            string outputFile = inputPath;

            if (box)
            { 

                try
                {
                    if (File.Exists(inputPath))
                    {
                        // Drops a four-character extension, so "C:\\data\\plan.mdb" becomes
                        // "C:\\data\\planoutput.mdb".
                        outputFile = inputPath.Remove(inputPath.Length - 4, 4);
                        outputFile += "output.mdb";

                        // Check if output file exists (output db needs to be used by itself)
                        if (File.Exists(outputFile))
                        {
                            // Any earlier output file is removed first, because File.Copy fails if
                            // the target already exists.
                            File.Delete(outputFile);
                        }

                        File.Copy(inputPath, outputFile);
                        // Drops the source tables from the copy, leaving only the other tables for
                        // the outputs.
                        clearDb(outputFile);
                        Console.WriteLine("New Db file created successfully\n");
                    }
                    else
                    {
                        updateTask("File not found");
                        return null;
                    }
                }
                catch (Exception)
                {
                    // Throws if nobody has subscribed to the message event.
                    message(StringUtilities.GetStringResource("witTemplateCopyError"));
                    return null;
                }
            }
            return outputFile;
        }


        /// <summary>
        /// Pushes the contents of the data sets back to the database tables
        /// </summary>
        /// <param name="tableNames">names of the tables to update</param>
        public void export(string[] tableNames)
        {
            int i;
            for (i = 0; i < tableNames.Length; i++)
            {
                // tableConnections[i] must be the connection for tableNames[i]; both come from the
                // same list in startImport.
                tableChanged(tableNames[i]);
                tableConnections[i].Update();
                tableConnections[i].CloseConnection();
            }
        }

        /// <summary>
        /// Try set up the AccessTable class to receive tables in a database and fill a dataset
        /// </summary>
        public DataSet Import(ArrayList inputTables, string path)
        {
            DataSet ds = new DataSet();
            // Replaces the connections from any earlier Import, so only the most recent set of
            // tables can be exported.
            tableConnections = new AccessTableConnection[inputTables.Count];
            try
            {
                int i = 0;
                foreach (string itable in inputTables)
                {
                    tableConnections[i] = new AccessTableConnection(path, itable, this);
                    // i is incremented after use, so the fill and the next slot stay in step.
                    ds.Tables.Add(tableConnections[i++].FillTable());
                }

                for (i = 0; i < tableConnections.Length; i++)     // close connections
                    tableConnections[i].CloseConnection();
            }
            catch (Exception)
            {
                Console.WriteLine(StringUtilities.GetStringResource("witErrorDuringInitialImport"));            // some error occurred
                // A partial set would fail later, so the caller gets none, and the connections
                // opened so far are closed.
                foreach (AccessTableConnection connection in tableConnections)
                    if (connection != null)
                        connection.CloseConnection();
                return null;
            }
            return ds;
        }

        // a method that allows the current task message to be sent
        public void updateTask(string task)
        {
            // Raises the event directly, so each of these update methods throws
            // NullReferenceException when it has no subscriber.
            taskMessage(task);
        }

        // a method that allows the error messages to be updated
        public void updateMessage(string message)
        {
            this.message(message);
        }

        // a method to update how far done the task is at present
        public void updateProgress(int progress)
        {
            setProgress(progress);
        }

        /// <summary>
        /// Gets the associated type for the given column
        /// </summary>
        private static string GetDBType(DataColumn dc)

        {
            // Any type not listed, including string and DateTime, becomes varchar.
            if (dc.DataType == typeof(int) || dc.DataType == typeof(Int16))
            {
                return "int";
            }
            else if (dc.DataType == typeof(double) || dc.DataType == typeof(float))
            {
                return "double";
            }
            else if (dc.DataType == typeof(bool))
            {
                return "bit";
            }
            else
            {
                return "varchar";
            }
        }

        /// <summary>
        /// Creates the create table for the given table input
        /// </summary>
        private static string GetTableCreateQuery(string TableName, DataSet outputDataSet)
        {
            string query = string.Empty;
            DataTable dt = outputDataSet.Tables[TableName];
            foreach (DataColumn dc in dt.Columns)
            {
                // Column names are not quoted, so a name with a space or a reserved word breaks
                // the CREATE statement.
                query = query + dc.ColumnName + " " + GetDBType(dc) + ", ";
            }
            // Removes the trailing ", " left by the loop; an empty table gives "CREATE TABLE X
            // ();".
            query = query.TrimEnd(new char[] { ',', ' ' });
            return "CREATE TABLE " + TableName + " (" + query + ");";
           
        }

        /// <summary>
        /// Creates the required Access output tables, dropping any previous tables of the same name
        /// </summary>
        /// <param name="dbpath">the path to the output db</param>
        /// <returns>returns true if the tables were created successfuly</returns>
        public static bool generateOutputColumns(string dbpath, string[] exportNames, DataSet outputDataSet)
        {
            // All seven statements are built first, so every SIT table must already exist in
            // outputDataSet or this throws.
            string classifier = GetTableCreateQuery("SIT_Classifiers", outputDataSet);
            string transitions = GetTableCreateQuery("SIT_Transitions", outputDataSet);
            string yields = GetTableCreateQuery("SIT_Yields", outputDataSet);
            string inventory = GetTableCreateQuery("SIT_Inventory", outputDataSet);
            string events = GetTableCreateQuery("SIT_Events", outputDataSet);
            string dist = GetTableCreateQuery("SIT_DisturbanceTypes", outputDataSet);
            string ageClasses = GetTableCreateQuery("SIT_AgeClasses", outputDataSet);

			DBTool dbt = new DBTool();
			
			// Drop the tables if needs be
            try
            {
                // startImport passes all seven names, so a leftover table of an earlier run is
                // dropped too before all seven are created again below.
                for (int i = 0; i < exportNames.Length; i++)
                {
                    if (dbt.DoesTableExistInAccessDB(exportNames[i], dbpath))
                    {
                        string killTableQuery = "DROP TABLE " + exportNames[i] + ";";
                        dbt.ExecuteNonQuery(dbpath, killTableQuery);
                    }
                }

                // Create the new tables
                dbt.ExecuteNonQuery(dbpath, yields);
                dbt.ExecuteNonQuery(dbpath, inventory);
                dbt.ExecuteNonQuery(dbpath, dist);
                dbt.ExecuteNonQuery(dbpath, events);
                dbt.ExecuteNonQuery(dbpath, transitions);
                dbt.ExecuteNonQuery(dbpath, ageClasses);
                dbt.ExecuteNonQuery(dbpath, classifier);
            }
            catch (Exception)
            {
                // The caller reports the failure as a locked database.
                return false;
            }
			
			
            return true;
        }

        /// <summary>
        /// A method to check which tables are present to import from
        /// </summary>
        /// <param name="dbpath">path to source database</param>
        /// <returns>the list of import tables found in the database</returns>
        public List<string> checkTables(string dbpath)
        {

            List<string> inputTables = new List<string>();

            DBTool dbt = new DBTool();
            // Order follows importNames, not the order of the tables in the file.
            for (int i = 0; i < importNames.Length; i++)
            {
                if (dbt.DoesTableExistInAccessDB(importNames[i], dbpath))
                   inputTables.Add(importNames[i]);
            }

            return inputTables;
        }

        /// <summary>
        /// A method to add the appropriate output tables to the list
        /// </summary>
        /// <param name="inputTables"> the list of tables to add to</param>
        /// <returns> the new list</returns>
        public ArrayList addOutputNames(ArrayList inputTables)
        {
            ArrayList newTables = new ArrayList();
            // Yields produces two output tables, SIT_Yields and SIT_AgeClasses, in this order.
            if (inputTables.Contains("Yields"))
                    newTables.Add("SIT_Yields");

            if (inputTables.Contains("Areas"))
                    newTables.Add("SIT_Inventory");

            if (inputTables.Contains("Actions"))
                newTables.Add("SIT_DisturbanceTypes");

            if (inputTables.Contains("Schedule"))
                newTables.Add("SIT_Events");

            if (inputTables.Contains("Transitions"))
                newTables.Add("SIT_Transitions");

            if (inputTables.Contains("Yields"))
                newTables.Add("SIT_AgeClasses");

            if (inputTables.Contains("Themes"))
                newTables.Add("SIT_Classifiers");

            return newTables;
        }

        /// <summary>
        /// method to calculate the remaing diskspace on a drive based on the path
        /// </summary>
        /// <param name="path"> path indicating which drive to get the freespace on</param>
        /// <returns>the free space in kilobytes</returns>
        public long getFreeSpace(string path)
        {
            // get the drive
            string drive = path.Substring(0,2);

            // The drive is the first two characters, so "D:\\x.mdb" gives "D:"; a UNC path gives
            // no match and the result stays -1.
            string queryString = "SELECT FreeSpace FROM Win32_LogicalDisk WHERE DeviceID='" + drive+"'";
            long bufferSpace = -1;
            try
            {
                SelectQuery query = new SelectQuery(queryString);
                ManagementObjectSearcher searcher = new ManagementObjectSearcher(query);

                foreach (ManagementObject currentObj in searcher.Get())
                {
                    // FreeSpace is in bytes and the query matches at most one disk, so the last
                    // value read is the answer.
                    bufferSpace = Convert.ToInt64(currentObj["FreeSpace"]);
                }
            }
            catch (Exception)
            {
                Console.WriteLine("failed to get size");
            }

            
            // A failure gives -1 / 1024 = 0, which always triggers the low-space prompt.
            return bufferSpace / 1024;
        }

        /// <summary>
        /// A method to calculate the output size based on the input size
        /// </summary>
        /// <param name="inputPath">the path to the original source database</param>
        public void calculateFileSize(string inputPath)
        {
            // how big is the source file?
            FileInfo db_info = new FileInfo(this.inputPath);
            long inputFileSize;

            inputFileSize = db_info.Length / 1024;


            // see if there is sufficient disk space
            long freeSpace = getFreeSpace(inputPath);
            // Requires free space above three times the source size; for a 20000 KB database, at
            // least 60001 KB must be free.
            if((inputFileSize * 3)>= freeSpace)
            {
                pauseAndPrompt(StringUtilities.GetStringResource("witFreeSpaceError"));
            }
        }

        // a method to get the tableEvent from this class
        public TableChanged getTableEvent()
        {
            return tableChanged;
        }

        /// <summary>
        /// Drops the import tables from the output copy; any error is ignored, so tables that are
        /// still present stay in the copy.
        /// </summary>
        private void clearDb(string dbpath)
        {
            DBTool dbt = new DBTool();
            try
            {
                for (int i = 0; i < importNames.Length; i++)
                {
                    if (dbt.DoesTableExistInAccessDB(importNames[i], dbpath))
                    {
                        string killTableQuery = "DROP TABLE " + importNames[i] + ";";
                        dbt.ExecuteNonQuery(dbpath, killTableQuery);
                    }
                }
            }
            catch (Exception)
            {
            }
        }

	} // end WoodStock class
} // end namespace
