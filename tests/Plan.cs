using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Mono.Data.Sqlite;
using WoodStockImportTool;

[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Makes the small WoodStock model the tests convert, writes it to a plan.mdb (a SQLite file under
/// the stand-in), reads tables back, and answers the program's dialogs as a user would.
/// </summary>
static class Plan
{
    public static readonly string[] Inputs = { "Actions", "Areas", "Yields", "Themes", "Transitions", "Schedule" };
    public static readonly string[] Outputs = { "SIT_AgeClasses", "SIT_Transitions", "SIT_Yields", "SIT_Inventory", "SIT_Events", "SIT_DisturbanceTypes", "SIT_Classifiers" };

    // Two themes, Species and Site; Themes ends in the aggregate ALL of Site.
    public static DataSet Model()
    {
        DataSet ds = new DataSet();
        Table(ds, "Themes", "THEME:int AGGREGATE ATTRIBUTE DESCRIPTION",
            1, "", "", "Species", 1, "", "PJ", "Jack pine", 1, "", "SB", "Black spruce",
            2, "", "", "Site", 2, "", "G", "Good", 2, "", "P", "Poor", 2, "ALL", "", "", 2, "ALL", "G", "", 2, "ALL", "P", "");
        Table(ds, "Yields", "THEME1 THEME2 YNAME UNUSED1 PERIODLEN:int UNUSED2 A1:double A2:double A3:double",
            "PJ", "G", "SWVOL", "", 10, "", 0, 50, 120, "SB", "G", "SWVOL", "", 10, "", 0, 40, 100, "SB", "G", "HWVOL", "", 10, "", 0, 10, 20);
        Table(ds, "Areas", "THEME1 THEME2 AGECLASS:int AREA:double", "PJ", "G", 3, 100.5, "SB", "P", 1, 20);
        Table(ds, "Actions", "ACTION UNUSED DESCRIPTION", "CC", "", "Clearcut", "FIRE", "", "Wild Fire", "THIN", "", "Thinning");
        Table(ds, "Schedule", "THEME1 THEME2 UNUSED TARGET:double ACTION PERIOD:int", "PJ", "G", "", 500, "CC", 2);
        Table(ds, "Transitions", "ROWTYPE ACTION THEME1 THEME2 AGE:int PCENT:double",
            "SOURCE", "CC", "PJ", "G", 3, null, "TARGET", "CC", "PJ", "G", 0, 100,
            "SOURCE", "THIN", "SB", "G", null, null, "TARGET", "THIN", "SB", "P", 2, 100);
        return ds;
    }

    static void Table(DataSet ds, string name, string columns, params object[] values)
    {
        DataTable table = ds.Tables.Add(name);
        foreach (string column in columns.Split(' '))
            table.Columns.Add(column.Split(':')[0], column.EndsWith(":int") ? typeof(int) : column.EndsWith(":double") ? typeof(double) : typeof(string));
        for (int i = 0; i < values.Length; i += table.Columns.Count)
            table.Rows.Add(values.Skip(i).Take(table.Columns.Count).Select(v => v ?? DBNull.Value).ToArray());
    }

    /// <summary>
    /// Writes the tables to plan.mdb in a new temporary folder and returns its path
    /// </summary>
    public static string Make(DataSet ds)
    {
        string path = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName(), "plan.mdb");
        Directory.CreateDirectory(Path.GetDirectoryName(path));
        using (SqliteConnection connection = new SqliteConnection("Data Source=" + path))
        {
            connection.Open();
            foreach (DataTable table in ds.Tables)
            {
                var columns = table.Columns.Cast<DataColumn>();
                new SqliteCommand("CREATE TABLE " + table.TableName + " (" + string.Join(", ", columns.Select(c => c.ColumnName + " " +
                    (c.DataType == typeof(int) ? "int" : c.DataType == typeof(double) ? "double" : "varchar"))) + ")", connection).ExecuteNonQuery();
                foreach (DataRow row in table.Rows)
                {
                    SqliteCommand insert = new SqliteCommand("INSERT INTO " + table.TableName + " VALUES (" + string.Join(", ", columns.Select(c => "@" + c.ColumnName)) + ")", connection);
                    foreach (DataColumn c in table.Columns)
                        insert.Parameters.AddWithValue("@" + c.ColumnName, row[c]);
                    insert.ExecuteNonQuery();
                }
            }
        }
        return path;
    }

    public static DataTable Read(string path, string query)
    {
        DataTable result = new DataTable();
        using (SqliteConnection connection = new SqliteConnection("Data Source=" + path + ";FailIfMissing=True"))
            new SqliteDataAdapter(query, connection).Fill(result);
        return result;
    }

    /// <summary>
    /// The rows of a query, a row as its values joined by spaces, the rows joined by "|"
    /// </summary>
    public static string Rows(string path, string query)
    {
        return Rows(Read(path, query));
    }

    public static string Rows(DataTable table)
    {
        return string.Join("|", table.Rows.Cast<DataRow>().Select(r => string.Join(" ", r.ItemArray.Select(v => Convert.ToString(v, CultureInfo.InvariantCulture)))));
    }

    public static WoodStock Listen(WoodStock woodStock, List<string> messages)
    {
        woodStock.message += new WoodStockImportTool.Message(messages.Add);
        woodStock.taskMessage += delegate { };
        woodStock.setProgress += delegate { };
        woodStock.tableChanged += delegate { };
        woodStock.pauseAndPrompt += delegate { };
        return woodStock;
    }

    public static CheckedListBox TableList(Form dialog)
    {
        return dialog.Controls.OfType<GroupBox>().SelectMany(g => g.Controls.OfType<CheckedListBox>()).Single();
    }

    /// <summary>
    /// Answers the dialogs while the calling thread shows a form: clicks the button of every message
    /// box and of the species-theme picker, and, once SITDialog lists its tables, lets choose set
    /// its checks and age mode and presses Convert (no Convert when choose is null). A dialog still
    /// open after 20 seconds is ended with DialogResult.Ignore.
    /// </summary>
    public static Timer Answer(Action<Form> choose)
    {
        Timer timer = new Timer();
        timer.Interval = 100;
        DateTime end = DateTime.Now.AddSeconds(20);
        timer.Tick += delegate
        {
            foreach (Form form in Application.OpenForms.Cast<Form>().ToArray())
            {
                Form f = form;
                if (DateTime.Now > end)
                    f.BeginInvoke((MethodInvoker)delegate { f.DialogResult = DialogResult.Ignore; });
                else if (f is SITDialog ? choose != null && f.Enabled && TableList(f).Items.Count > 0 : !(f is FormController))
                {
                    if (f is SITDialog)
                    {
                        choose(f);
                        choose = null;
                    }
                    f.BeginInvoke((MethodInvoker)delegate { f.Controls.OfType<Button>().First().PerformClick(); });
                }
            }
        };
        timer.Start();
        return timer;
    }
}
