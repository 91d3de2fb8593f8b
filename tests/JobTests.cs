/*
 * Runs whole conversions the way a user would. Each test builds the small model from Plan, writes
 * it to a fresh plan.mdb, and runs the window, SITDialog or WoodStock on it while Plan.Answer
 * clicks through the dialogs. It then reads tables back with Plan.Rows and compares them as
 * strings. Every expected output path is planoutput.mdb beside the input, as OutputOf gives it.
 * Answer clicks any form the process has open, which is why Plan turns off parallel test runs.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Global;
using WoodStockImportTool;
using Xunit;

/// <summary>
/// One test for each job of shared/JOBS.md, through the program's own classes as it joins them.
/// </summary>
public class JobTests
{
    static string OutputOf(string path)
    {
        return Path.Combine(Path.GetDirectoryName(path), "planoutput.mdb");
    }

    [Fact]
    public void StartWindowConvertsTheChosenDatabaseAndShowsTheOutputPath()
    {
        // An earlier run left a SIT_Transitions in the input
        DataSet model = Plan.Model();
        // The query at the end must still find a SIT_Transitions with no rows, even though
        // Transitions is unchecked and this stale table sits in the input.
        model.Tables.Add("SIT_Transitions").Columns.Add("Old");
        string path = Plan.Make(model);
        FormController main = new FormController(new WoodStock());
        main.Show();
        // The user picks the second age mode, half the upper age of the class, and unchecks Transitions
        using (Plan.Answer(dialog =>
        {
            // The radio buttons sit inside group boxes, so they are reached through the GroupBox
            // children and not the form's own Controls.
            dialog.Controls.OfType<GroupBox>().SelectMany(g => g.Controls.OfType<RadioButton>()).Single(r => r.Name == "radioButton2").Checked = true;
            Plan.TableList(dialog).SetItemChecked(Plan.TableList(dialog).Items.IndexOf("Transitions"), false);
        }))
            main.openDatabase(path);
        Assert.Equal("Output written to " + OutputOf(path), main.Controls.OfType<Label>().Single().Text);
        // Areas puts PJ G in class 3 and SB P in class 1 with 10-year periods, so half of the
        // upper ages 30 and 10 gives 15 and 5.
        Assert.Equal("False 15|False 5", Plan.Rows(OutputOf(path), "SELECT UsingAgeClass, AGE_years FROM SIT_Inventory"));
        Assert.Equal("", Plan.Rows(OutputOf(path), "SELECT * FROM SIT_Transitions"));
        main.Close();
    }

    [Fact]
    public void DialogListsTheTablesFoundAndAsksForYields()
    {
        DataSet model = Plan.Model();
        model.Tables.Remove("Yields");
        model.Tables.Remove("Actions");
        SITDialog dialog = new SITDialog(Plan.Make(model));
        DialogResult result;
        // With a null choose, Answer never presses Convert and only clicks the other boxes, so the
        // Cancel comes from the dialog's own check.
        using (Plan.Answer(null))
            result = dialog.ShowDialog();
        CheckedListBox list = Plan.TableList(dialog);
        Assert.Equal(new[] { "Areas", "Themes", "Transitions", "Schedule" }, list.Items.Cast<string>());
        // Only the four tables still in the file are listed, and all of them start checked.
        Assert.Equal(4, list.CheckedItems.Count);
        Assert.StartsWith("You must have at a minimum the Yields and Themes table", dialog.message);
        Assert.Equal(DialogResult.Cancel, result);
    }

    [Fact]
    public void ConversionFillsTheSevenTablesFromTheInput()
    {
        // Wild Fire is scheduled, and has a transition
        DataSet model = Plan.Model();
        // This is a second scheduled action, FIRE on SB P with target 20, which the events below
        // split into ten rows of 2.
        model.Tables["Schedule"].Rows.Add("SB", "P", "", 20, "FIRE", 1);
        model.Tables["Transitions"].Rows.Add("SOURCE", "FIRE", "SB", "P", 1, null);
        model.Tables["Transitions"].Rows.Add("TARGET", "FIRE", "SB", "P", 0, 100);
        string path = Plan.Make(model);
        List<string> messages = new List<string>();
        WoodStock woodStock = Plan.Listen(new WoodStock(), messages);
        bool converted;
        using (Plan.Answer(null))
            converted = woodStock.startImport(path, 0, new ArrayList(Plan.Inputs), true);
        string output = woodStock.outputPath;
        Assert.True(converted);
        Assert.Empty(messages);
        Assert.Equal(OutputOf(path), output);
        Assert.Equal("0 0|1 10|2 10", Plan.Rows(output, "SELECT * FROM SIT_AgeClasses"));
        // At A3, SB G has SWVOL 100 above HWVOL 20, so the softwood row keeps SB and the hardwood
        // row is named GenericHardwood.
        Assert.Equal("PJ G PJ 0 50 120|SB G SB 0 40 100|SB G GenericHardwood 0 10 20", Plan.Rows(output, "SELECT * FROM SIT_Yields"));
        Assert.Equal("PJ G False 25 100.5 0 0 1 1|SB P False 5 20 0 0 1 1", Plan.Rows(output, "SELECT * FROM SIT_Inventory"));
        // Wild Fire is the default type 1; its action is skipped but still takes an ID, and its events and transitions get type 1
        Assert.Equal("1 " + StringUtilities.GetStringResource("tblDisturbanceTypeDefault_DistTypeID_1_DistTypeName") + " |2 CC Clearcut|4 THIN Thinning",
            Plan.Rows(output, "SELECT * FROM SIT_DisturbanceTypes"));
        // Period 2 of 10-year classes: one event a year, years 11 to 20, a tenth of the target
        Assert.Equal(string.Join("|", Enumerable.Range(11, 10).Select(year => "PJ G 50 2 " + year).Concat(Enumerable.Range(1, 10).Select(year => "SB P 2 1 " + year))),
            Plan.Rows(output, "SELECT Theme1, Theme2, Target, DistType, DistYear FROM SIT_Events"));
        // A blank SOURCE age keeps the range of the one before; a target age class of 0 gives -1
        Assert.Equal("PJ G FALSE 21 30 21 30 2 PJ G 0 -1 100|SB G FALSE 21 30 21 30 4 SB P 0 11 100|SB P FALSE 1 10 1 10 1 SB P 0 -1 100",
            Plan.Rows(output, "SELECT * FROM SIT_Transitions"));
        // GenericHardwood joins the Species classifier, and the ALL aggregate of Site lists G and
        // P in its Child columns after an empty first one.
        Assert.Equal("1 _CLASSIFIER Species   |1 GenericHardwood GenericHardwood   |1 PJ Jack pine   |1 SB Black spruce   |" +
            "2 _CLASSIFIER Site   |2 G Good   |2 P Poor   |2 ALL  G P ", Plan.Rows(output, "SELECT * FROM SIT_Classifiers"));
        // Themes still has its nine rows, so the conversion leaves the input tables in place.
        Assert.Equal(9, Plan.Read(path, "SELECT * FROM Themes").Rows.Count);
        // Exporting again writes no row twice
        woodStock.export(woodStock.addOutputNames(new ArrayList(Plan.Inputs)).Cast<string>().ToArray());
        // The 10 PJ G rows plus the 10 SB P rows make 20.
        Assert.Equal(20, Plan.Read(output, "SELECT * FROM SIT_Events").Rows.Count);
    }

    [Fact]
    public void RefusesAConversionWithActionsUnchecked()
    {
        string path = Plan.Make(Plan.Model());
        SITDialog dialog = new SITDialog(path);
        DialogResult result;
        using (Plan.Answer(d => Plan.TableList(d).SetItemChecked(Plan.TableList(d).Items.IndexOf("Actions"), false)))
            result = dialog.ShowDialog();
        Assert.StartsWith("You must have at a minimum select Yields,Themes and Actions", dialog.message);
        Assert.Equal(DialogResult.Cancel, result);
        // The refusal comes before any output file is made.
        Assert.False(File.Exists(OutputOf(path)));
    }

    [Fact]
    public void FreeSpacePromptIsAnsweredBeforeTheConversionGoesOn()
    {
        string path = Plan.Make(Plan.Model());
        WoodStock woodStock = Plan.Listen(new WoodStock(), new List<string>());
        List<string> prompts = new List<string>();
        // This starts true, so a prompt that is never raised cannot pass the check on it.
        bool outputBeforeAnswer = true;
        woodStock.pauseAndPrompt += delegate(string message)
        {
            // The handler runs while the prompt is raised, so it sees whether the output file
            // already existed at that moment.
            prompts.Add(message);
            outputBeforeAnswer = File.Exists(OutputOf(path));
        };
        bool converted;
        using (Plan.Answer(null))
            converted = woodStock.startImport(path, 2, new ArrayList(Plan.Inputs), true);
        Assert.Equal(new[] { StringUtilities.GetStringResource("witFreeSpaceError") }, prompts);
        Assert.False(outputBeforeAnswer);
        Assert.True(converted);
        Assert.True(File.Exists(OutputOf(path)));
    }

    [Fact]
    public void ReportsAConversionThatFailsInExport()
    {
        SITDialog dialog = new SITDialog(Plan.Make(Plan.Model()));
        // Writing each SIT_ table fails, after the dialog has shown its name
        WoodStock woodStock = (WoodStock)typeof(SITDialog).GetField("newWoodStock", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(dialog);
        FieldInfo tableChanged = typeof(WoodStock).GetField("tableChanged", BindingFlags.NonPublic | BindingFlags.Instance);
        TableChanged shown = (TableChanged)tableChanged.GetValue(woodStock);
        // The wrapper calls the dialog's own handler first, so each table name is still shown
        // before the throw.
        tableChanged.SetValue(woodStock, (TableChanged)delegate(string table)
        {
            shown(table);
            if (table.StartsWith("SIT_"))
                throw new IOException("The disk is full");
        });
        DialogResult result;
        // An empty choose still lets Answer press Convert with the default checks.
        using (Plan.Answer(d => { }))
            result = dialog.ShowDialog();
        // An exception in export ends the dialog with Abort and leaves outputpath null, which is
        // why FormController reads it only after OK.
        Assert.Equal(DialogResult.Abort, result);
        Assert.Equal("A task failed during import please check your data", dialog.message);
        Assert.Null(dialog.outputpath);
    }
}
