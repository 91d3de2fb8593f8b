/*
 * Derives four counts from a source DataSet's "Themes" and "Yields" tables and uses them to build
 * seven empty destination tables whose columns depend on those counts. The constructor runs the
 * four setters first and in a fixed order, because the period size and the age-class count both
 * read numClassifiers. If any setter throws, the constructor returns before any table is built and
 * the destination DataSet is left untouched. The getters return the derived counts, or -1 for any
 * count that was not reached.
 */
using System;
using System.Collections;
using System.Data;


namespace WoodStockImportTool
{
    public class DataModel
    {

        /// <summary>
        /// A value of -1 means the count has not been derived. If setClassifierNum throws, for
        /// example, all four counts stay at -1.
        /// </summary>
        private  int numClassifiers = -1;
        private  int periodSize = -1;
        private  int numAggregate =-1;
        private  int ageClassNum = -1;
        private DataSet destDataSet;
        private DataSet sourceDataSet;
        /// <summary>
        /// A single loop counter shared by every column-building loop in the constructor, so each
        /// loop resets it to 1 first.
        /// </summary>
        private int i;
        private String [] tableNames;
        /// <summary>
        /// These are indexes into tableNames, so the array needs at least seven entries. They
        /// follow the same order in which the tables are added to the destination DataSet.
        /// </summary>
        private const int AGE_CLASS = 0, TRANSITIONS = 1, YIELDS = 2, INVENTORY = 3, EVENTS = 4, DISTURBANCES = 5, CLASSIFIERS = 6;

       //constructor.. takes a source DataSet and destination Dataset
        public DataModel(DataSet sourceDataSet, DataSet destData, String [] tableNames)
        {
            this.sourceDataSet = sourceDataSet;
            this.tableNames = tableNames;
            
            destDataSet = destData;     


            try
            {
               
                // The order matters here: setPeriodSize and setAgeClassNum compute column
                // positions from numClassifiers, so setClassifierNum has to run before them.
                setClassifierNum();
                setPeriodSize();
                setAggregates();
                setAgeClassNum();
                
               
            }

            catch (Exception)
            {
                // Any conversion or indexing failure in a setter, such as an empty Yields table,
                // lands here and the constructor exits without building any tables.
                return;
            }

            i = 0;
            DataTable ageTable = new DataTable(this.tableNames[AGE_CLASS]);
            DataTable transTable = new DataTable(this.tableNames[TRANSITIONS]);
            DataTable yieldTable = new DataTable(this.tableNames[YIELDS]);
            DataTable invTable = new DataTable(this.tableNames[INVENTORY]);
            DataTable eventTable = new DataTable(this.tableNames[EVENTS]);
            DataTable distTable = new DataTable(this.tableNames[DISTURBANCES]);
            DataTable classifierTable = new DataTable(this.tableNames[CLASSIFIERS]);
            
            //Create columns for the Desination Dataset tables....

            try
            {
                //case AgeClassTable
                ageTable.Columns.Add("AgeClass", typeof(System.Int32));
                // Columns added without a type argument, here and below, hold strings.
                ageTable.Columns.Add("ASize", typeof(System.Int32));


                //case disturbances.

                distTable.Columns.Add("DistType", typeof(System.Int32));
                distTable.Columns.Add("Actions");
                distTable.Columns.Add("Description");

                //case  Transition Table
                i = 1;
                // With two classifiers, the transition table gets Column1, Column2, the age and
                // disturbance columns, then Target1, Target2, Delay, ResetAge and Pcent.
                while (i <= numClassifiers)
                {
                    transTable.Columns.Add("Column" + i);
                    ++i;
                }
                transTable.Columns.Add("UsignAgeClass");
                transTable.Columns.Add("StartAgeSW", typeof(System.Int32));
                transTable.Columns.Add("EndAgeSW", typeof(System.Int32));
                transTable.Columns.Add("StartAgeHW", typeof(System.Int32));
                transTable.Columns.Add("EndAgeHW", typeof(System.Int32));
                transTable.Columns.Add("DistType", typeof(System.Int32));
                i = 1;
                while (i <= numClassifiers)
                {
                    transTable.Columns.Add("Target" + i);
                    ++i;
                }

                transTable.Columns.Add("Delay", typeof(System.Int32));
                transTable.Columns.Add("ResetAge", typeof(System.Int32));
                transTable.Columns.Add("Pcent", typeof(System.Double));





                //case Inventory Table

                i = 1;
                while (i <= numClassifiers)
                {
                    invTable.Columns.Add("Column" + i);
                    ++i;
                }
                invTable.Columns.Add("UsingAgeClass", typeof(System.Boolean));


                invTable.Columns.Add("AGE_years", typeof(System.Int32));
                invTable.Columns.Add("AREA", typeof(System.Double));
                invTable.Columns.Add("Delay", typeof(System.Int32));
                invTable.Columns.Add("UNFCC_land_class", typeof(System.Int32));
                invTable.Columns.Add("Historic_DISType", typeof(System.Int32));
                invTable.Columns.Add("LAST_DISType", typeof(System.Int32));



                //case Yield Table
                i = 1;
                while (i <= numClassifiers)
                {
                    yieldTable.Columns.Add("THEME" + i);
                    ++i;
                }
                yieldTable.Columns.Add("LeadingSpecies");
                i = 1;
                // The loop stops below ageClassNum, so an ageClassNum of 14 adds AGECLS1 through
                // AGECLS13, and a value of 1 or less adds none.
                while (i < ageClassNum)
                {
                    yieldTable.Columns.Add("AGECLS" + i);
                    ++i;
                }



                //case Event Table
                i = 1;
                while (i <= numClassifiers)
                {
                    eventTable.Columns.Add("Theme" + i);
                    ++i;
                }
                // Type.GetType with a full system type name resolves to the same type as typeof.
                eventTable.Columns.Add("usingAgeClass", System.Type.GetType("System.Boolean"));
                eventTable.Columns.Add("SWMinAge", System.Type.GetType("System.Double"));
                eventTable.Columns.Add("SWMaxAge", System.Type.GetType("System.Double"));
                eventTable.Columns.Add("HWMinAge", System.Type.GetType("System.Double"));
                eventTable.Columns.Add("HWMaxAge", System.Type.GetType("System.Double"));
                eventTable.Columns.Add("MinYearsSinceDist", System.Type.GetType("System.Double"));
                eventTable.Columns.Add("MaxYearsSinceDist", System.Type.GetType("System.Double"));
                eventTable.Columns.Add("LastDistTypeID", System.Type.GetType("System.Double"));
                eventTable.Columns.Add("MinTotBiomassC", System.Type.GetType("System.Double"));
                eventTable.Columns.Add("MaxTotBiomassC", System.Type.GetType("System.Double"));
                eventTable.Columns.Add("MinSWMerchBiomassC", System.Type.GetType("System.Double"));
                eventTable.Columns.Add("MaxSWMerchBiomassC", System.Type.GetType("System.Double"));
                eventTable.Columns.Add("MinHWMerchBiomassC", System.Type.GetType("System.Double"));
                eventTable.Columns.Add("MaxHWMerchBiomassC", System.Type.GetType("System.Double"));
                eventTable.Columns.Add("MinTotalStemSnagC", System.Type.GetType("System.Double"));
                eventTable.Columns.Add("MaxTotalStemSnagC", System.Type.GetType("System.Double"));
                eventTable.Columns.Add("MinSWStemSnagC", System.Type.GetType("System.Double"));
                eventTable.Columns.Add("MaxSWStemSnagC", System.Type.GetType("System.Double"));
                eventTable.Columns.Add("MinHWStemSnagC", System.Type.GetType("System.Double"));
                eventTable.Columns.Add("MaxHWStemSnagC", System.Type.GetType("System.Double"));
                eventTable.Columns.Add("MinTotalMerchStemSnagC", System.Type.GetType("System.Double"));
                eventTable.Columns.Add("MaxTotalMerchStemSnagC", System.Type.GetType("System.Double"));
                eventTable.Columns.Add("MinSWMerchStemSnagC", System.Type.GetType("System.Double"));
                eventTable.Columns.Add("MaxSWMerchStemSnagC", System.Type.GetType("System.Double"));
                eventTable.Columns.Add("MinHWMerchStemSnagC", System.Type.GetType("System.Double"));
                eventTable.Columns.Add("MaxHWMerchStemSnagC", System.Type.GetType("System.Double"));
                eventTable.Columns.Add("Efficiency", System.Type.GetType("System.Double"));
                eventTable.Columns.Add("SortType");
                eventTable.Columns.Add("TargetType");
                eventTable.Columns.Add("Target");
                eventTable.Columns.Add("DistType", typeof(System.Double));
                eventTable.Columns.Add("DistYear", typeof(System.Double));


                //case Aggregate Table
                classifierTable.Columns.Add("ClassifierNumber", System.Type.GetType("System.Int32"));
                classifierTable.Columns.Add("ClassifierValueID");
                classifierTable.Columns.Add("Name");
                i = 1;
                // One Child column per aggregate slot, Child1..ChildM with M = numAggregate.
                while (i <= numAggregate)
                {
                    classifierTable.Columns.Add("Child" + i);
                    ++i;
                }


                //Add Tables to the TableCollection of the Destination DataSet
                destDataSet.Tables.Add(ageTable);
                // Adding a table whose name is already in the DataSet also raises
                // DuplicateNameException. Any tables added before the clash stay in the DataSet.
                destDataSet.Tables.Add(transTable);
                destDataSet.Tables.Add(yieldTable);
                destDataSet.Tables.Add(invTable);
                destDataSet.Tables.Add(eventTable);
                destDataSet.Tables.Add(distTable);
                destDataSet.Tables.Add(classifierTable);



                System.Console.WriteLine("DataSet Created Successfully...\n");
                
            }
            catch (System.Data.DuplicateNameException ex)
            {
                // A column or table name clash is only written to the console. The constructor
                // still completes, so the DataSet may hold only some of the tables.
                System.Console.WriteLine("Exceptions encountered .. A duplicate  name exists in the table\n");
                System.Console.WriteLine(ex.StackTrace);


            }



        }

        //deterimines the number of classifiers
        public void setClassifierNum()
        {
           


             ArrayList temp = new ArrayList();
            // Counts the distinct integer values in the first column of Themes. For example,
            // values 1, 1, 2, 3, 3 give 3. A null value in that column makes Convert.ToInt32
            // throw.
            foreach (DataRow row in (sourceDataSet.Tables["Themes"].Rows))
            {
                if (!temp.Contains(Convert.ToInt32(row[0])))
                {
                    temp.Add(Convert.ToInt32(row[0]));
                }
            }
            numClassifiers = temp.Count;


            
        }

        public void setAgeClassNum()
        {
            // The Yields columns are taken as numClassifiers leading columns plus three more, with
            // the rest counted as age classes. For example, 3 classifiers and 20 columns give 20 -
            // 6 = 14.
            ageClassNum = sourceDataSet.Tables["Yields"].Columns.Count- (numClassifiers + 3);
        }
        //gets the number of classifiers.
        public int getClassifierNum()
        {
            return numClassifiers;
        }

        public int getAgeClassNum()
        {
            return ageClassNum;
        }
        //determines the period size.
        public void setPeriodSize()
        {
            
                // Only the first Yields row is read. With 3 classifiers, the period size comes
                // from column index 5, and an empty table throws here.
                DataRow firstRow = sourceDataSet.Tables["Yields"].Rows[0];
                periodSize = Convert.ToInt32(firstRow[numClassifiers + 2]);
        
        }
        public int getPeriodSize()
        {
            return periodSize;
        }

        //determines the number of aggregates.
       public  void setAggregates()
        {
             // Finds the longest run of consecutive rows in Themes whose second column holds the
             // same non-empty text. num counts the repeats in the current run and currNum keeps
             // the best so far.
             String  prev = null, cur;
            int num=0, currNum=0;
            foreach (DataRow temp in (sourceDataSet.Tables["Themes"].Rows))
            {

                cur = temp[1].ToString();
                if (prev == null)
                {
                    prev = cur;
                }
                else
                {
                    // An empty value never extends a run, so consecutive empty rows count as
                    // breaks.
                    if (prev.CompareTo(cur) == 0 && prev.CompareTo("") != 0)
                    {
                        num++;
                        prev = cur;
                    }
                    else
                    {
                        prev = cur;
                        // The best run is recorded when a run breaks, and after the last row.
                        if (num > currNum)
                            currNum = num;
                        num = 0;
                    }


                }

            }
            // This check covers a run that is still open when the last row is reached.
            if (num > currNum)
                currNum = num;

            // Trace for A, A, A, B: rows two and three raise num to 2, row four breaks the run so
            // currNum becomes 2, and numAggregate ends as 3. More than 150 repeats sets 150, and
            // an empty Themes table gives 1.
            if (currNum > 150)
            {
                numAggregate = 150;
            }
            else
            {
                numAggregate = ++currNum;
            }
        }
        //gets the number of aggregates.
        public int getAggregate()
        {
            return numAggregate;
        }
    }
}
