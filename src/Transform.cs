/*
 * Converts Woodstock source tables in sourceData into rows of destination tables in destData,
 * whose names come from tableNames at the indexes given by the constants. The constructor does all
 * the work: for each name in inputTables it reports the table through the delegate from
 * woodie.getTableEvent, runs the matching fill method, disposes that source table and forces a
 * garbage collection. The order matters. fillAgeClass runs before fillyields, and fillDistTypes
 * fills htDistTypesLookup before fillEvents and fillTransitions read it. fillyields also sets the
 * generic species flags that fillClassifiers, run last, reads and clears. In each source table the
 * first numClassifiers columns hold the classifier values.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;

using Global;

namespace WoodStockImportTool
{
    
    public delegate void PauseAndPrompt(String Message);
    
    public class Transform
    {
        /// <summary>
        /// Indexes into tableNames; all seven are used, so tableNames needs at least seven entries.
        /// </summary>
        private const int AGE_CLASS      = 0;
        private const int TRANSITIONS    = 1;
        private const int YIELDS         = 2;
        private const int INVENTORY      = 3;
        private const int EVENTS         = 4;
        private const int DISTURBANCES   = 5;
        private const int CLASSIFIERS    = 6;
        /// <summary>
        /// Maps an action name from column 0 of the Actions table to its disturbance type ID, both
        /// as strings; only the first row with a given name is kept.
        /// </summary>
        private Hashtable htDistTypesLookup = new Hashtable();

        /// <summary>
        /// Set by fillyields when a paired yield's second row is HWVOL or SWVOL. fillClassifiers
        /// reads and then clears them, so each generic species is added once.
        /// </summary>
        private bool GenericHardwoodNeeded = false ;
        private bool GenericSoftwoodNeeded = false ;
        /// <summary>
        /// Column of a Yields row copied as the species value; fillClassifiers adds the generic
        /// species under the theme whose ID minus one equals it.
        /// </summary>
        private int   SpeciesThemeIndex=0;
        private DataSet sourceData          = null;
        private DataSet destData            = null;
        /// <summary>
        /// Years per age class, used to turn age-class numbers into years and to split a period's
        /// target across its years.
        /// </summary>
        private int numYearsInAgeClass      = 0;
        private int numClassifiers          = 0;
        /// <summary>
        /// Chooses how fillInventory turns an age class into an age.
        /// </summary>
        private int type                    = 0; 
        private string inputDataBasePath    = "";
        private string[] tableNames;
        private WoodStock woodie;
        
        public Transform(WoodStock woodie, DataSet sourceData, DataSet destData, int numYearsInAgeClass, int numClassifiers, string[] tableNames, string inputDataBasePath,int type, ArrayList inputTables,int SpeciesThemeIndex)
        {
        this.sourceData = sourceData;
        this.destData = destData;
        this.numYearsInAgeClass = numYearsInAgeClass;
        this.numClassifiers = numClassifiers;
        this.tableNames = tableNames;
        this.inputDataBasePath = inputDataBasePath;
        this.type = type;
        this.woodie = woodie;
        this.SpeciesThemeIndex=SpeciesThemeIndex ;


            if (inputTables.Contains("Yields"))
            {
                // BeginInvoke on the delegate reports the table name asynchronously, so the
                // conversion does not wait for the listener.
                woodie.getTableEvent().BeginInvoke("Yields",null,null);

                fillAgeClass();//so the yield dell is made correctly
                fillyields();   
                this.sourceData.Tables["Yields"].Dispose();
                GC.Collect();
                GC.WaitForPendingFinalizers();
            }

            if ( inputTables.Contains("Areas") )
            {
                // The name reported here is "Area", not the source table's name "Areas".
                woodie.getTableEvent().BeginInvoke("Area",null,null);
                fillInventory();
                this.sourceData.Tables["Areas"].Dispose();
                GC.Collect();
                GC.WaitForPendingFinalizers();
            }

            // Must run before Schedule and Transitions, which both look up htDistTypesLookup.
            if( inputTables.Contains("Actions"))
            {
                woodie.getTableEvent().BeginInvoke("Actions", null, null);
                fillDistTypes();
                this.sourceData.Tables["Actions"].Dispose();
                GC.Collect();
                GC.WaitForPendingFinalizers();
            }
            if (inputTables.Contains("Schedule"))
            {
                woodie.getTableEvent().BeginInvoke("Schedule", null, null);
                fillEvents();
                this.sourceData.Tables["Schedule"].Dispose();
                GC.Collect();
                GC.WaitForPendingFinalizers();
            }

            if ( inputTables.Contains("Transitions"))
            {
                woodie.getTableEvent().BeginInvoke("Transitions", null, null);
                fillTransitions();
                this.sourceData.Tables["Transitions"].Dispose();
                GC.Collect();
                GC.WaitForPendingFinalizers();
            }
            // Runs last because fillClassifiers reads the generic species flags that fillyields
            // sets.
            if (inputTables.Contains("Themes"))
            {
                woodie.getTableEvent().BeginInvoke("Themes", null, null);

                fillClassifiers();
                this.sourceData.Tables["Themes"].Dispose(); //remove from memory
                GC.Collect();
                GC.WaitForPendingFinalizers();
            }

        }

        /// <summary>
        /// A Yields row holds the classifiers, four further columns, then one volume per age class,
        /// so the count is the column count less numClassifiers + 4. With 3 classifiers and 17
        /// columns that gives 10 rows: class 0 spanning 0 years and classes 1 to 9 spanning
        /// numYearsInAgeClass each.
        /// </summary>
        public void fillAgeClass()
        {
            int numAges = sourceData.Tables["Yields"].Columns.Count;
            numAges     = numAges - numClassifiers - 4;
            
            for (int i = 0; i < numAges; i++)
            {
                DataRow newRow = destData.Tables[tableNames[AGE_CLASS]].NewRow();
                newRow[0]      = i;

                if (i == 0)
                {
                    newRow[1] = 0;
                }
                else
                {
                    newRow[1] = numYearsInAgeClass;
                }
                
                destData.Tables[tableNames[AGE_CLASS]].Rows.Add(newRow);
            }
        }



        /// <summary>
        /// Groups Yields rows by their classifier values. A group of one is copied as is, a group
        /// of two becomes two rows ordered by total volume, and a larger group adds nothing. Each
        /// destination row holds the classifiers, then the species, then the volumes.
        /// </summary>
        public void fillyields()
        {
            int numAges = sourceData.Tables["Yields"].Columns.Count - (numClassifiers + 4);
            
            Dictionary<string, List<DataRow>> rows = new Dictionary<string, List<DataRow>>();
            foreach (DataRow sourceRow in sourceData.Tables["Yields"].Rows)
            {
                
                // The key is each classifier value followed by a comma, so values A and B give
                // "A,B,".
                string key = "";
                for (int i = 0; i < numClassifiers; i++)
                    key = key + sourceRow[i].ToString()+",";
                
                if (rows.ContainsKey(key))
                    rows[key].Add(sourceRow);
                else
                {
                    List<DataRow> newValue = new List<DataRow>();
                    newValue.Add(sourceRow);
                    rows.Add(key, newValue);
                }
            }

            foreach( KeyValuePair<string, List<DataRow>> kvp in rows)
            {
                switch(kvp.Value.Count)
                {
                    case 1:
                        {
                            DataRow destRow = destData.Tables[tableNames[YIELDS]].NewRow();
                            for (int i = 0; i < numClassifiers; i++)
                                destRow[i] = kvp.Value[0][i];

                            destRow[numClassifiers]     = kvp.Value[0][SpeciesThemeIndex];
                            // Destination column i takes source column i + 3, so the first volume
                            // moves from numClassifiers + 4 to numClassifiers + 1. With 3
                            // classifiers, source column 7 fills destination column 4.
                            for (int i = numClassifiers+1; i < numClassifiers+1 + numAges; i++)
                                destRow[i]  = kvp.Value[0][i+3];
						
                            destData.Tables[tableNames[YIELDS]].Rows.Add(destRow);
                        }
                        break;
                    case 2:
                        {
                            DataRow[] tmpRows = new DataRow[2];

                            // Sums each row's volumes; the row with the larger total goes first.
                            // With totals 120 and 80 the first row leads; on a tie the second row
                            // leads.
                            double[] totalHW_SW = new double[2];
                            for (int i = 0; i < 2; i++)
                            {
                                for(int j=numClassifiers+4; j<numClassifiers+4+numAges; j++)
                                {
                                    totalHW_SW[i] += Convert.ToDouble(kvp.Value[i][j]);
                                }
                            }

                            if (totalHW_SW[0] > totalHW_SW[1])
                            {
                                tmpRows[0] = kvp.Value[0];
                                tmpRows[1] = kvp.Value[1];
                            }
                            else
                            {
                                tmpRows[1] = kvp.Value[0];
                                tmpRows[0] = kvp.Value[1];
                            }
                        

                            for(int j=0; j<2; j++)
                            {
                                DataRow destRow = destData.Tables[tableNames[YIELDS]].NewRow();
                                for (int i = 0; i < numClassifiers; i++)
                                    destRow[i] = tmpRows[j][i];

                                // The leading row keeps its species. For the other, the first
                                // column after the classifiers names its volume: HWVOL becomes the
                                // generic hardwood species, SWVOL the generic softwood, and any
                                // other value throws.
                                if (j == 0)
                                    destRow[numClassifiers] = tmpRows[j][SpeciesThemeIndex];
                                else if (tmpRows[j][numClassifiers].ToString() == "HWVOL")
                                {
                                   destRow[numClassifiers] = "GenericHardwood";
                                   GenericHardwoodNeeded = true;
                                }
                                else if(tmpRows[j][numClassifiers].ToString() == "SWVOL")
                                {
                                    destRow[numClassifiers] = "GenericSoftwood";
                                    GenericSoftwoodNeeded = true;
                                }
                                else
                                    throw new Exception("Unrecognized name in Woodstock Yields table: " + tmpRows[j][numClassifiers].ToString());

                                for (int i = numClassifiers+1; i < numClassifiers+1 + numAges; i++)
                                    destRow[i]  = tmpRows[j][i+3];
                                
						        destData.Tables[tableNames[YIELDS]].Rows.Add(destRow);
                            }
                        }
                        break;
                }
            }
        }
        /// <summary>
        /// Areas rows hold the classifiers, then an age class at numClassifiers and a land type at
        /// numClassifiers + 1. Each becomes one inventory row: classifiers, a flag, an age, the
        /// land type and four fixed defaults.
        /// </summary>
        public void fillInventory()
        {
            foreach(DataRow sourceRow in sourceData.Tables["Areas"].Rows)
            {
                DataRow destRow = destData.Tables[tableNames[INVENTORY]].NewRow();
                for (int i = 0; i < numClassifiers; i++)
                    destRow[i] = sourceRow[i];

                switch (type)
                {
                    case 0:
                        {
                            destRow[numClassifiers] = false; //addDistTypeSources
                            // Type 0 takes age class × years minus half a class, the half found by
                            // integer division. Class 3 with 10 years gives 30 - 5 = 25; with 5
                            // years it gives 15 - 2 = 13.
                            destRow[numClassifiers + 1] = Math.Round(Convert.ToDouble(sourceRow[numClassifiers]) * numYearsInAgeClass - numYearsInAgeClass / 2, 0);
                        }
                        break;
                    case 1:
                        {
                            destRow[numClassifiers] = false; //addDistTypeSources
                            // Type 1, and any type other than 0 or 2, takes half of age class ×
                            // years in integer arithmetic: class 3 with 10 years gives 15.
                            destRow[numClassifiers + 1] = Convert.ToInt32(sourceRow[numClassifiers]) * numYearsInAgeClass / 2;
                        }
                        break;
                    case 2:
                        {
                            destRow[numClassifiers] = true; //addDistTypeSources
                            // Type 2 keeps the age class less one, and sets the flag to true.
                            destRow[numClassifiers + 1] = Convert.ToInt32(sourceRow[numClassifiers]) - 1;
                        }
                        break;
                    default:
                        {
                            destRow[numClassifiers] = false; //addDistTypeSources
                            destRow[numClassifiers + 1] = Convert.ToInt32(sourceRow[numClassifiers]) * numYearsInAgeClass / 2;
                        }
                        break;
                }

                destRow[numClassifiers + 2] = sourceRow[numClassifiers + 1];    //landtype
                destRow[numClassifiers + 3] = 0;                                //atPctSRDefault
                destRow[numClassifiers + 4] = 0;                                //initTPADefault
                destRow[numClassifiers + 5] = 1;                                //siteIndexDefault
                destRow[numClassifiers + 6] = 1;                                //yieldMultDefault
                destData.Tables[tableNames[INVENTORY]].Rows.Add(destRow);	
            }
        }

       /// <summary>
       /// Row 1 is a default type named from the string resources. Each Actions row then takes the
       /// next ID, and the counter advances even for a row whose column 2 is "Wild Fire"; that row
       /// is not added but is mapped to type 1. Rows CC, WF (Wild Fire) and TH thus map CC to 2, WF
       /// to 1 and TH to 4.
       /// </summary>
       public void fillDistTypes()
        {
            int distTypeID=1;  
            DataRow types;

            types = destData.Tables[tableNames[DISTURBANCES]].NewRow();
            types[0] = distTypeID++;
            types[1] = Global.StringUtilities.GetStringResource("tblDisturbanceTypeDefault_DistTypeID_1_DistTypeName");
            destData.Tables[tableNames[DISTURBANCES]].Rows.Add(types);
            foreach (DataRow sourceRow in sourceData.Tables["Actions"].Rows)
            {
                types = destData.Tables[tableNames[DISTURBANCES]].NewRow();
                types[0] = distTypeID++;
                types[1] = sourceRow[0];
                types[2] = sourceRow[2];
                if (types[2].ToString().CompareTo("Wild Fire")!=0)
                {
                    destData.Tables[tableNames[DISTURBANCES]].Rows.Add(types);
                    if(!htDistTypesLookup.Contains(sourceRow[0].ToString()))
                        htDistTypesLookup.Add(sourceRow[0].ToString(), types[0].ToString());
                }
                // A Wild Fire action takes the default type 1.
                else if (!htDistTypesLookup.Contains(sourceRow[0].ToString()))
                    htDistTypesLookup.Add(sourceRow[0].ToString(), "1");
            }
        }

        /// <summary>
        /// Schedule rows hold the classifiers, then a target area at numClassifiers + 1, the action
        /// name at numClassifiers + 2 and the period at numClassifiers + 3. Each becomes one event
        /// row per year of its period, with the area split evenly. With 5 years, period 3 and area
        /// 100, Target is 20 and DistYear runs 11 to 15.
        /// </summary>
        public void fillEvents()
        {
            DataTable newTable = destData.Tables[tableNames[EVENTS]];
            int numFixedCols = 0;
            string distType = null;
            foreach (DataRow sourceRow in sourceData.Tables["Schedule"].Rows)
            {
                newTable = destData.Tables[tableNames[EVENTS]];
                DataRow newRow = newTable.NewRow();
                int columnCounter = 0;
                for (; columnCounter < numClassifiers; ++columnCounter)
                {
                    newRow[columnCounter] = sourceRow[columnCounter];
                }
                newRow["usingAgeClass"] = "FALSE";
                newRow["SWMinAge"]      = 0;
                newRow["SWMaxAge"]      = 999;
                newRow["HWMinAge"]      = 0;
                newRow["HWMaxAge"]      = 999;
                
                // The 21 columns after HWMaxAge are all set to -1.
                numFixedCols = newTable.Columns.IndexOf("HWMaxAge") + 1;
                for (columnCounter = numFixedCols; columnCounter < numFixedCols + 21; ++columnCounter)
                {
                    newRow[columnCounter] = -1;
                } 
                
                newRow["Efficiency"]    = 1;
                newRow["SortType"]      = 3; //3 means order by value
                newRow["TargetType"]    = "A";
                newRow["Target"]        = Convert.ToDouble(sourceRow[numClassifiers + 1])/numYearsInAgeClass;
                // An action with no matching type still produces rows, with DistType "Not Found".
                distType = findDistType(sourceRow);
              
                    if (distType != null)
                    {
                        newRow["DistType"] = distType;
                    }
                    else
                    {
                        newRow["DistType"] = "Not Found";
                    }

                    for (int yearCounter = 1; yearCounter <= numYearsInAgeClass; ++yearCounter)
                    {
                        newRow["DistYear"] = yearCounter + numYearsInAgeClass * (Convert.ToInt32(sourceRow[numClassifiers + 3]) - 1);
                        // newRow is a template that is never added; a copy is added for each year,
                        // since a DataRow can belong to a table only once.
                        DataRow newDataRow = destData.Tables[tableNames[EVENTS]].NewRow();
                        for (int i = 0; i < newRow.ItemArray.Length; i++)
                        {
                            newDataRow[i] = newRow[i];
                        }
                        destData.Tables[tableNames[EVENTS]].Rows.Add(newDataRow);
                    }
            }
        }
        /// <summary>
        /// Rows are read in order. A SOURCE row in column 0 sets the classifiers and age range used
        /// by the TARGET rows after it, and column 1 holds the action name. The range starts at 0
        /// to 999, and a SOURCE row with an empty age keeps the range already set.
        /// </summary>
        public void fillTransitions()
        {
            string[] source  =new string[150];
            string[] target  =new string[150];
            int minAge       = 0;
            int maxAge       = 999;
            foreach (DataRow sourceRow in sourceData.Tables["Transitions"].Rows)
            {
                if (sourceRow[0].ToString().CompareTo("SOURCE") == 0)
                {
               
                for (int column = 2; column < numClassifiers+2; column++)
                    source[column] = sourceRow[column].ToString();
                        
                    if(sourceRow[numClassifiers+2].ToString() != "")
                    {
                        // Age class k covers years (k - 1) × n + 1 to k × n, so class 3 with 10
                        // years gives 21 to 30.
                        minAge = ((int)sourceRow[numClassifiers+2] - 1) * numYearsInAgeClass + 1;
                        maxAge = ((int)sourceRow[numClassifiers+2]) * numYearsInAgeClass;
                    }
                }
                else if (sourceRow[0].ToString().CompareTo("TARGET")==0) 
                {
                    DataRow newDataRow = destData.Tables[tableNames[TRANSITIONS]].NewRow();
                    int columnCounter = 0;
                    for (columnCounter = 0; columnCounter < numClassifiers; ++columnCounter)
                    {
                        newDataRow[columnCounter] = source[columnCounter + 2];
                    }

                    // target gets the TARGET row's classifiers, then its age class at index
                    // numClassifiers and a value written as a float at numClassifiers + 1.
                    for (int i = 2; i < numClassifiers + 4; i++)
                    {
                        target[i - 2] = sourceRow[i].ToString();
                    }
                    newDataRow[columnCounter++] = "FALSE";    //addDistTypeSources
                    newDataRow[columnCounter++] = minAge;     //SWMin
                    newDataRow[columnCounter++] = maxAge;     //SWMax
                    newDataRow[columnCounter++] = minAge;     //HWMin
                    newDataRow[columnCounter++] = maxAge;     //HWMax
                    // Needs fillDistTypes to have run. An action name missing from the Actions
                    // table makes the indexer return null, and ToString then throws.
                    newDataRow[columnCounter++] = htDistTypesLookup[sourceRow[1].ToString()].ToString();   //DistType
                    for (int i = 0; i < numClassifiers + 2; i++)
                    {
                        // After the target classifiers come a 0 and the first year of the target
                        // age class, or -1 when that class is zero or less; class 2 with 10 years
                        // gives 11.
                        if (i == numClassifiers)
                        {
                            newDataRow[columnCounter++] = 0;
                            if (Convert.ToInt16(target[i]) <= 0)
                                newDataRow[columnCounter++] = -1;
                            else
                                newDataRow[columnCounter++] = (Convert.ToInt16(target[i]) - 1) * numYearsInAgeClass + 1;
                        }
                        else if (i < numClassifiers)
                            newDataRow[columnCounter++] = target[i];
                        else if (i == numClassifiers + 1)
                        {
                            newDataRow[columnCounter++] = Convert.ToSingle(target[i]);
                        }
						
                    }
                    destData.Tables[tableNames[TRANSITIONS]].Rows.Add(newDataRow);
                }
            }	
        }

        /// <summary>
        /// Themes rows are grouped by the ID in column 0, with column 3 as a description. The first
        /// row of each ID adds a _CLASSIFIER header row. When that ID minus one equals
        /// SpeciesThemeIndex, the generic hardwood and softwood rows fillyields asked for are added
        /// right after it. Later rows with the same ID become value rows.
        /// </summary>
        public void fillClassifiers()
        {
            //Add in generic hardwood and softwood to theme table
            int        lastId     = -1;
            int        targetNum  = 0;
            DataRow    oldRow     = null;
            DataRow    newRow     = null;
            foreach (DataRow sourceRow in sourceData.Tables["Themes"].Rows)
            {
                int id = Convert.ToInt32(sourceRow[0]);
                newRow = destData.Tables[tableNames[CLASSIFIERS]].NewRow();
                if(lastId!=id)
                {
                    lastId = id;
                    newRow[0] = sourceRow[0];
                    newRow[1] = "_CLASSIFIER";
                    newRow[2] = sourceRow[3];

                    destData.Tables[tableNames[CLASSIFIERS]].Rows.Add(newRow);
                    oldRow = newRow;
                    if(GenericHardwoodNeeded && lastId-1 == SpeciesThemeIndex)
                       {
                        DataRow dr = destData.Tables[tableNames[CLASSIFIERS]].NewRow();
                        dr[0] = sourceRow[0];
                        dr[1] = "GenericHardwood";
                        dr[2] = "GenericHardwood";
                        destData.Tables[tableNames[CLASSIFIERS]].Rows.Add(dr);
                        GenericHardwoodNeeded=false;
                       }
                    if(GenericSoftwoodNeeded && lastId-1 == SpeciesThemeIndex){
                        DataRow dr = destData.Tables[tableNames[CLASSIFIERS]].NewRow();
                        dr[0] = sourceRow[0];
                        dr[1] = "GenericSoftwood";
                        dr[2] = "GenericSoftwood";
                        destData.Tables[tableNames[CLASSIFIERS]].Rows.Add(dr);
                        GenericSoftwoodNeeded=false;
                    }
                }
                else
                {
                    // A non-empty column 1 that differs from the current row's starts a new value
                    // row from columns 0, 1 and 3, held in oldRow until a later row with the same
                    // column 1 rebuilds it. That rebuild puts column 2 in the next slot from
                    // column 3 on, at most 150 slots, and replaces the previous copy. An empty
                    // column 1, after a row whose column 1 is set, adds a row valued from column
                    // 2.
                    if (sourceRow[1].ToString().CompareTo(oldRow[1].ToString()) == 0 || sourceRow[1].ToString().CompareTo("") != 0)
                    {
                        if (sourceRow[1].ToString().CompareTo("") != 0 && sourceRow[1].ToString().CompareTo(oldRow[1].ToString()) != 0)
                        {
                            newRow[0] = Convert.ToDouble(sourceRow[0]);
                            newRow[1] = sourceRow[1];
                            newRow[2] = sourceRow[3];
                            oldRow=newRow;
                            targetNum=0;
                        }
                        else
                        {
							for(int i=0;i<oldRow.ItemArray.Length;i++)
                                newRow[i] = oldRow[i];
                            if(targetNum<150)
								newRow[targetNum++ + 3] = sourceRow[2]; 
                            oldRow.Delete();
                            destData.Tables[tableNames[CLASSIFIERS]].Rows.Add(newRow);
                            oldRow = newRow;
                        }
                    }
                    else
                    {
                        newRow[0] = sourceRow[0];  
                        newRow[1] = sourceRow[2];
                        newRow[2] = sourceRow[3];
                        destData.Tables[tableNames[CLASSIFIERS]].Rows.Add(newRow);
                        oldRow = newRow;
                    }
                }
            }
        }
        //used in debuggin tranfomr when called it will print ot the console the table that was just added starting from row 0
        public void printTable(DataTable newTable)
        {
            // Writes each cell on its own line, row by row.
            int numColumns = newTable.Columns.Count;
            foreach (DataRow dRow in newTable.Rows)
            {
                for (int i = 0; i < numColumns; i++)
                {
                    Console.WriteLine("Table contains: "+dRow[i]);
                }
            }
        }

        public String findDistType(DataRow sourceEventsRow)
        {
            // Returns the ID, as a string, of the first type whose name matches, or the default
            // type 1 for a Wild Fire action. Returns null when none does.
            string strName = sourceEventsRow[numClassifiers + 2].ToString();
            // Searches the table named SIT_DisturbanceTypes, whose column 1 holds the names. A
            // Wild Fire action has no row there, so it is found through htDistTypesLookup instead.
            foreach (DataRow distTypesRow in destData.Tables["SIT_DisturbanceTypes"].Rows)
                {
                    if(strName.CompareTo(distTypesRow[1].ToString())==0)
                        return distTypesRow[0].ToString();
                }
            return (string)htDistTypesLookup[strName];	
        }
           
    }
}
