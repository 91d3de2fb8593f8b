/*
 * A dialog that lists theme names in a combo box with the first one preselected. On submit it
 * stores the chosen text and its index in public fields and closes, so the caller reads those
 * fields after the dialog closes.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace WoodStockImportTool
{
    public class FormSelectSpeciesTheme : Form
    {
       public  string  SpeciesTheme;
       public int SpeciesThemeIndex;
        private IContainer components;
        private ComboBox comboBox1;
        private Button buttonSubmit;
        private Label label1;

        public FormSelectSpeciesTheme(List<string> AllThemes)
        {
            // The UI culture is set before InitializeComponent so that the resources load for that
            // culture.
            System.Threading.Thread.CurrentThread.CurrentUICulture = Global.StringUtilities.ci;
            

            InitializeComponent();
            foreach (string ts in AllThemes)
            {
                comboBox1.Items.Add(ts);
            }
            // An empty list throws here.
            comboBox1.SelectedItem = AllThemes[0];
        }
     

        private void buttonSubmit_Click(object sender, EventArgs e)
        {
            SpeciesTheme = comboBox1.Text;
            // IndexOf returns -1 when the text matches none of the items.
            SpeciesThemeIndex = comboBox1.Items.IndexOf(SpeciesTheme);
            this.Close();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            ComponentResourceManager resources = new ComponentResourceManager(typeof(FormSelectSpeciesTheme));
            this.comboBox1 = new ComboBox();
            this.buttonSubmit = new Button();
            this.label1 = new Label();
            this.SuspendLayout();
            // 
            // comboBox1
            // 
            resources.ApplyResources(this.comboBox1, "comboBox1");
            this.comboBox1.FormattingEnabled = true;
            this.comboBox1.Name = "comboBox1";
            // 
            // buttonSubmit
            // 
            resources.ApplyResources(this.buttonSubmit, "buttonSubmit");
            this.buttonSubmit.Name = "buttonSubmit";
            this.buttonSubmit.UseVisualStyleBackColor = true;
            this.buttonSubmit.Click += new EventHandler(this.buttonSubmit_Click);
            // 
            // label1
            // 
            resources.ApplyResources(this.label1, "label1");
            this.label1.Name = "label1";
            // 
            // FormSelectSpeciesTheme
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = AutoScaleMode.Font;
            this.Controls.Add(this.label1);
            this.Controls.Add(this.buttonSubmit);
            this.Controls.Add(this.comboBox1);
            this.Name = "FormSelectSpeciesTheme";
            this.ResumeLayout(false);
        }
    }
}
