/*
 * Shows one window with a button and a label. The button lets the user pick an .mdb file and
 * passes its path to openDatabase. openDatabase runs SITDialog modally on that path and, only when
 * the dialog returns OK, writes the dialog's outputpath into the label. JobTests calls
 * openDatabase directly, which skips the file picker.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace WoodStockImportTool
{
    /// <summary>
    /// The main window: the user chooses a WoodStock database and SITDialog converts it.
    /// </summary>
    public class FormController : Form
    {
        private WoodStock woodStock;
        private Button buttonOpen;
        private Label labelOutput;

        public FormController(WoodStock woodStock)
        {
            this.woodStock = woodStock;
            buttonOpen = new Button();
            buttonOpen.Text = "Choose WoodStock database...";
            buttonOpen.Location = new Point(12, 12);
            buttonOpen.Size = new Size(200, 25);
            buttonOpen.Click += new EventHandler(buttonOpen_Click);
            labelOutput = new Label();
            labelOutput.Location = new Point(12, 50);
            labelOutput.Size = new Size(460, 40);
            Controls.Add(buttonOpen);
            Controls.Add(labelOutput);
            // The 484-pixel client width leaves a 12-pixel margin on each side of the 460-wide
            // label placed at x 12.
            ClientSize = new Size(484, 100);
            Text = "WoodStock Conversion Tool";
        }

        private void buttonOpen_Click(object sender, EventArgs e)
        {
            OpenFileDialog dialog = new OpenFileDialog();
            dialog.Filter = "WoodStock database (*.mdb)|*.mdb";
            if (dialog.ShowDialog(this) == DialogResult.OK)
                openDatabase(dialog.FileName);
        }

        /// <summary>
        /// Opens the conversion dialog on the database and shows where the output was written
        /// </summary>
        public void openDatabase(string path)
        {
            SITDialog dialog = new SITDialog(path);
            // On any result but OK the label keeps its earlier text and outputpath is not read.
            if (dialog.ShowDialog(this) == DialogResult.OK)
                labelOutput.Text = "Output written to " + dialog.outputpath;
        }
    }
}
