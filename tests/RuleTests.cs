/*
 * Checks single steps of the conversion apart from the dialogs: DataModel's counts and output
 * schemas, Transform run on an in-memory DataSet, WoodStock's output names, template copy and
 * output tables, and two failed starts. Transformed builds a DataModel first because Transform
 * takes the period size and classifier count that DataModel reads. Both write into the same
 * destination DataSet, which is what the tests inspect.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using Global;
using WoodStockImportTool;
using Xunit;

/// <summary>
/// The rules the jobs rest on: DataModel's counts, Transform's branches that the conversion in
/// JobTests does not take, and WoodStock's output names, template copy and output tables.
/// </summary>
public class RuleTests
{
    static DataSet Transformed(DataSet source, int type, int speciesThemeIndex)
    {
        DataSet dest = new DataSet();
        DataModel model = new DataModel(source, dest, Plan.Outputs);
        // The Transform object is dropped at once and only dest is read, so its constructor does
        // the work; Listen attaches handlers to WoodStock's events.
        new Transform(Plan.Listen(new WoodStock(), new List<string>()), source, dest, model.getPeriodSize(), model.getClassifierNum(),
            Plan.Outputs, "plan.mdb", type, new ArrayList(Plan.Inputs), speciesThemeIndex);
        return dest;
    }

    [Fact]
    public void DataModelCountsClassifiersPeriodAgeClassesAndAggregates()
    {
        DataSet dest = new DataSet();
        DataModel model = new DataModel(Plan.Model(), dest, Plan.Outputs);
        // Themes numbers two themes, Species and Site, and Yields gives a PERIODLEN of 10.
        Assert.Equal(2, model.getClassifierNum());
        Assert.Equal(10, model.getPeriodSize());
        Assert.Equal(4, model.getAgeClassNum());
        // There is one AGECLS column for each yield value A1 to A3, after the two themes and
        // LeadingSpecies.
        Assert.Equal(new[] { "THEME1", "THEME2", "LeadingSpecies", "AGECLS1", "AGECLS2", "AGECLS3" },
            dest.Tables["SIT_Yields"].Columns.Cast<DataColumn>().Select(c => c.ColumnName));
        // The run of three ALL rows that ends Themes gives three Child columns
        Assert.Equal(3, model.getAggregate());
        // The classifier columns are theme, name and description, followed by Child1 to Child3 at
        // positions 3 to 5.
        Assert.Equal("Child3", dest.Tables["SIT_Classifiers"].Columns[5].ColumnName);
        // and so does the same run with a plain row after it
        DataSet runInside = Plan.Model();
        runInside.Tables["Themes"].Rows.Add(2, "", "W", "Wet");
        // The count is the length of the ALL run, not the number of rows from it to the end of
        // Themes.
        Assert.Equal(3, new DataModel(runInside, new DataSet(), Plan.Outputs).getAggregate());
        // An empty Yields table leaves the output tables out
        DataSet noYields = Plan.Model();
        noYields.Tables["Yields"].Clear();
        DataSet none = new DataSet();
        new DataModel(noYields, none, Plan.Outputs);
        Assert.Empty(none.Tables);
    }

    [Fact]
    public void AgeModeTwoTakesTheClassLessOneAsAgeClasses()
    {
        // Mode 2 sets UsingAgeClass and turns class 3 into 2 and class 1 into 0, where mode 0
        // gives 25 and 5.
        Assert.Equal("PJ G True 2 100.5 0 0 1 1|SB P True 0 20 0 0 1 1", Plan.Rows(Transformed(Plan.Model(), 2, 0).Tables["SIT_Inventory"]));
    }

    [Fact]
    public void YieldPairKeepsTheSpeciesOnTheLargerVolumeAndNamesTheOtherGeneric()
    {
        // The hardwood of SB G is the larger here, and the species theme is Site (index 1)
        DataSet source = Plan.Model();
        // Rows[2] is the SB G HWVOL row, and its A3 of 500 beats the SWVOL value of 100.
        source.Tables["Yields"].Rows[2]["A3"] = 500;
        DataSet dest = Transformed(source, 0, 1);
        // With index 1 the leading species column takes the Site value G, and the smaller softwood
        // row becomes GenericSoftwood.
        Assert.Equal("PJ G G 0 50 120|SB G G 0 10 500|SB G GenericSoftwood 0 40 100", Plan.Rows(dest.Tables["SIT_Yields"]));
        // Skip(3).Take(3) picks the Site header and the two rows after it, which shows
        // GenericSoftwood filed under theme 2.
        Assert.Equal("2 _CLASSIFIER Site   |2 GenericSoftwood GenericSoftwood   |2 G Good   ",
            string.Join("|", Plan.Rows(dest.Tables["SIT_Classifiers"]).Split('|').Skip(3).Take(3)));
        // A pair whose smaller row is neither HWVOL nor SWVOL is refused
        source = Plan.Model();
        source.Tables["Yields"].Rows[2]["YNAME"] = "BIOMASS";
        // Assert.Throws matches the exact type, so the error must be a plain Exception.
        Assert.Equal("Unrecognized name in Woodstock Yields table: BIOMASS", Assert.Throws<Exception>(() => Transformed(source, 0, 0)).Message);
    }

    [Fact]
    public void OutputNamesFollowTheInputTablesInExportOrder()
    {
        WoodStock woodStock = new WoodStock();
        // The output order is fixed and does not follow the order in which the inputs are given.
        Assert.Equal(new object[] { "SIT_Yields", "SIT_Inventory", "SIT_DisturbanceTypes", "SIT_Events", "SIT_Transitions", "SIT_AgeClasses", "SIT_Classifiers" },
            woodStock.addOutputNames(new ArrayList(Plan.Inputs)).ToArray());
        // Without Areas, Schedule and Transitions, SIT_Inventory, SIT_Events and SIT_Transitions
        // are left out.
        Assert.Equal(new object[] { "SIT_Yields", "SIT_DisturbanceTypes", "SIT_AgeClasses", "SIT_Classifiers" },
            woodStock.addOutputNames(new ArrayList { "Themes", "Actions", "Yields" }).ToArray());
    }

    [Fact]
    public void TemplateCopyReplacesAnEarlierOutputAndDropsTheSourceTables()
    {
        DataSet source = Plan.Model();
        source.Tables.Add("Notes").Columns.Add("Text");
        string path = Plan.Make(source);
        string output = Path.Combine(Path.GetDirectoryName(path), "planoutput.mdb");
        // A plain text file at the output path must be replaced, not opened as a database.
        File.WriteAllText(output, "an earlier output");
        List<string> messages = new List<string>();
        WoodStock woodStock = Plan.Listen(new WoodStock(), messages);
        Assert.Equal(output, woodStock.CloneTemplateDb(path, true));
        Assert.Empty(messages);
        // Only Notes is left in the copy, because the six model tables are dropped from it.
        Assert.Equal("Notes", Plan.Rows(output, "SELECT name FROM sqlite_master"));
        // The input keeps all seven tables: the six of the model plus Notes.
        Assert.Equal(7, Plan.Read(path, "SELECT name FROM sqlite_master").Rows.Count);
        // Without the box the input itself is the output
        Assert.Equal(path, woodStock.CloneTemplateDb(path, false));
    }

    [Fact]
    public void OutputTablesAreMadeAgainWithTheirColumnTypes()
    {
        DataSet earlier = new DataSet();
        earlier.Tables.Add("SIT_Yields").Columns.Add("Old");
        string path = Plan.Make(earlier);
        DataSet dest = new DataSet();
        new DataModel(Plan.Model(), dest, Plan.Outputs);
        // The file starts with only an older SIT_Yields that holds an Old column.
        Assert.True(WoodStock.generateOutputColumns(path, Plan.Outputs, dest));
        Assert.Equal("Column1:varchar Column2:varchar UsingAgeClass:bit AGE_years:int AREA:double Delay:int UNFCC_land_class:int Historic_DISType:int LAST_DISType:int",
            string.Join(" ", Plan.Read(path, "PRAGMA table_info(SIT_Inventory)").Rows.Cast<DataRow>().Select(r => r["name"] + ":" + r["type"].ToString().ToLowerInvariant())));
        // THEME1 as the first column shows the older SIT_Yields was made again rather than kept
        // with its Old column.
        Assert.Equal("THEME1", Plan.Read(path, "SELECT * FROM SIT_Yields").Columns[0].ColumnName);
        // There are seven tables, one for each output, and no older SIT_Yields left beside the new
        // one.
        Assert.Equal(7, Plan.Read(path, "SELECT name FROM sqlite_master").Rows.Count);
    }

    [Fact]
    public void ConversionReportsAnOutputThatCannotBeWritten()
    {
        string path = Plan.Make(Plan.Model());
        // A folder named planoutput.mdb makes it impossible to write the output path as a file.
        Directory.CreateDirectory(Path.Combine(Path.GetDirectoryName(path), "planoutput.mdb"));
        List<string> messages = new List<string>();
        bool converted;
        using (Plan.Answer(null))
            converted = Plan.Listen(new WoodStock(), messages).startImport(path, 0, new ArrayList(Plan.Inputs), true);
        Assert.False(converted);
        // The run returns false and reports the failure with the witLockedDataBase resource string
        // as its last message.
        Assert.Equal(StringUtilities.GetStringResource("witLockedDataBase"), messages.Last());
    }

    [Fact]
    public void ConversionReportsATableThatIsMissing()
    {
        DataSet model = Plan.Model();
        model.Tables.Remove("Areas");
        string path = Plan.Make(model);
        List<string> messages = new List<string>();
        Assert.False(Plan.Listen(new WoodStock(), messages).startImport(path, 0, new ArrayList(Plan.Inputs), true));
        // Only one message is raised, and the start fails before any output file is made.
        Assert.StartsWith("Failed to find Areas the import will not be complete.", Assert.Single(messages));
        Assert.False(File.Exists(Path.Combine(Path.GetDirectoryName(path), "planoutput.mdb")));
    }
}
