/*
 * Shows the tables found at a Woodstock input path in a checked list, lets the user pick one of
 * three import types, and runs the import on a background thread. The constructor starts
 * threadTables, which scans the path through a WoodStock instance and fills the list on the UI
 * thread. The button cuts inputTables down to the checked names and starts threadStart.
 * threadStart checks for the required tables, calls startImport with classType, and closes the
 * dialog with OK and outputpath, or with Abort. Events from WoodStock arrive on its thread, so
 * each handler stores its value in a field and posts a parameterless FHandler to the UI thread,
 * which reads that field.
 */
namespace WoodStockImportTool
{
	using System;
	using System.Collections.Generic;
	using System.Windows.Forms;
	using System.Threading;
	using System.Collections;
	
	public class SITDialog : System.Windows.Forms.Form
	{
		/// <summary>
		/// Carries the scanned table list to UpdateCheckedListBox through Invoke.
		/// </summary>
		delegate void UpdateCheckedListBoxDelegate(List<String> a);
		/// <summary>
		/// Takes no arguments, so the values to show travel through the fields table, progress and
		/// message, each set just before its BeginInvoke.
		/// </summary>
		public delegate void FHandler();

		private System.ComponentModel.IContainer components;
		private System.Windows.Forms.CheckedListBox checkedListBox1;
		private System.Windows.Forms.RadioButton radioButton2;
		private System.Windows.Forms.RadioButton radioButton1;
		private System.Windows.Forms.RadioButton radioButton3;
		private System.Windows.Forms.GroupBox groupBox1;
		private System.Windows.Forms.GroupBox groupBox2;
		private System.Windows.Forms.ProgressBar progressBar1;
		private System.Windows.Forms.Button button1;
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.Label label2;
		private System.Windows.Forms.Label label3;
		private System.Windows.Forms.Label label5;
		/// <summary>
		/// Filled by threadTables, cut down to the checked names by button1_Click, and read by
		/// threadStart; both worker methods lock on it.
		/// </summary>
		private List<String> inputTables = new List<String>();
		private System.Windows.Forms.Timer timer1;
		public String outputpath;
		private WoodStock newWoodStock;
		private String inputString;
		private Thread newWorkerThread; //thred for populatin the list box so the screen dosent hang
		public int progress = 10;
		/// <summary>
		/// Holds 0, 1 or 2 from radioButton1, radioButton2 and radioButton3, and is passed
		/// unchanged to startImport.
		/// </summary>
		private int classType; //determines which type of import
        public string message;
		private String inputPath;

        /// <summary>
        /// Each task message is appended after five spaces, so the string grows for the life of the
        /// dialog.
        /// </summary>
        public string tasks;
		private String table; //used for updating the label
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if (components != null) 
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}




		private void InitializeComponent()
		{
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(SITDialog));
            this.checkedListBox1 = new System.Windows.Forms.CheckedListBox();
            this.radioButton2 = new System.Windows.Forms.RadioButton();
            this.radioButton1 = new System.Windows.Forms.RadioButton();
            this.radioButton3 = new System.Windows.Forms.RadioButton();
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.groupBox2 = new System.Windows.Forms.GroupBox();
            this.progressBar1 = new System.Windows.Forms.ProgressBar();
            this.button1 = new System.Windows.Forms.Button();
            this.label1 = new System.Windows.Forms.Label();
            this.label2 = new System.Windows.Forms.Label();
            this.label3 = new System.Windows.Forms.Label();
            this.label5 = new System.Windows.Forms.Label();
            this.timer1 = new System.Windows.Forms.Timer(this.components);
            this.groupBox1.SuspendLayout();
            this.groupBox2.SuspendLayout();
            this.SuspendLayout();
            // 
            // checkedListBox1
            // 
            resources.ApplyResources(this.checkedListBox1, "checkedListBox1");
            this.checkedListBox1.CheckOnClick = true;
            this.checkedListBox1.Cursor = System.Windows.Forms.Cursors.Default;
            this.checkedListBox1.Name = "checkedListBox1";
            // 
            // radioButton2
            // 
            resources.ApplyResources(this.radioButton2, "radioButton2");
            this.radioButton2.Name = "radioButton2";
            this.radioButton2.CheckedChanged += new System.EventHandler(this.radioButton2_CheckedChanged);
            // 
            // radioButton1
            // 
            resources.ApplyResources(this.radioButton1, "radioButton1");
            this.radioButton1.Name = "radioButton1";
            this.radioButton1.CheckedChanged += new System.EventHandler(this.radioButton1_CheckedChanged);
            // 
            // radioButton3
            // 
            resources.ApplyResources(this.radioButton3, "radioButton3");
            this.radioButton3.Name = "radioButton3";
            this.radioButton3.CheckedChanged += new System.EventHandler(this.radioButton3_CheckedChanged);
            // 
            // groupBox1
            // 
            resources.ApplyResources(this.groupBox1, "groupBox1");
            this.groupBox1.Controls.Add(this.checkedListBox1);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.TabStop = false;
            // 
            // groupBox2
            // 
            resources.ApplyResources(this.groupBox2, "groupBox2");
            this.groupBox2.Controls.Add(this.radioButton2);
            this.groupBox2.Controls.Add(this.radioButton1);
            this.groupBox2.Controls.Add(this.radioButton3);
            this.groupBox2.Name = "groupBox2";
            this.groupBox2.TabStop = false;
            // 
            // progressBar1
            // 
            resources.ApplyResources(this.progressBar1, "progressBar1");
            this.progressBar1.Name = "progressBar1";
            // 
            // button1
            // 
            resources.ApplyResources(this.button1, "button1");
            this.button1.Name = "button1";
            this.button1.UseVisualStyleBackColor = true;
            this.button1.Click += new System.EventHandler(this.button1_Click);
            // 
            // label1
            // 
            resources.ApplyResources(this.label1, "label1");
            this.label1.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.label1.Name = "label1";
            // 
            // label2
            // 
            resources.ApplyResources(this.label2, "label2");
            this.label2.Name = "label2";
            // 
            // label3
            // 
            resources.ApplyResources(this.label3, "label3");
            this.label3.Name = "label3";
            // 
            // label5
            // 
            resources.ApplyResources(this.label5, "label5");
            this.label5.Name = "label5";
            // 
            // SITDialog
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.label5);
            this.Controls.Add(this.label3);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.button1);
            this.Controls.Add(this.progressBar1);
            this.Controls.Add(this.groupBox2);
            this.Controls.Add(this.groupBox1);
            this.Name = "SITDialog";
            this.groupBox1.ResumeLayout(false);
            this.groupBox2.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();

		}
		
        public SITDialog(String WoodStockInputPath)
        {
            InitializeComponent();
            label5.Text = "";
            label2.Text = WoodStockInputPath;
            inputPath = WoodStockInputPath;
            newWoodStock = new WoodStock();
            // The scan reports back through Invoke and BeginInvoke, which need the window handle.
            CreateHandle();
            newWorkerThread = new Thread(new ThreadStart(threadTables));
            newWorkerThread.Start();
            // Fires radioButton1_CheckedChanged, which sets classType to 0.
            radioButton1.Checked = true;
            //register the messages from the import class
            newWoodStock.message += new Message(newWoodStock_message);
            newWoodStock.setProgress += new SetProgress(newWoodStock_setProgress);
            newWoodStock.taskMessage += new TaskMessage(newWoodStock_taskMessage);
            newWoodStock.tableChanged += new TableChanged(newWoodStock_tableChanged);
            newWoodStock.pauseAndPrompt += new PauseAndPrompt(newWoodStock_pauseAndPrompt);
        }

        public void newWoodStock_pauseAndPrompt(String message)
        {
            // Invoke holds the import thread until the user has answered the prompt on the UI thread.
            this.Invoke((MethodInvoker) delegate { System.Windows.Forms.MessageBox.Show(message, "WoodStock Conversion Tool"); });
        }

        //handlers for the Messages
        public void newWoodStock_tableChanged(String table)
        {
            // Only the latest name is kept: if two changes arrive before the UI thread runs
            // tableNameHandler, both posted calls show the second name.
            this.table =table;
            this.BeginInvoke(new FHandler(tableNameHandler));
        }

        public void tableNameHandler()
        {
            label5.Text = table;
        }

        public void TaskHandler()
        {
        }
        public void newWoodStock_taskMessage(String task)
        {
            tasks = tasks + "     " + task;
            this.BeginInvoke(new FHandler(TaskHandler));
        }
        public void newWoodStock_setProgress(int progress)
        {
            this.progress = progress;
            this.BeginInvoke(new FHandler(ProgressHandler));
        }
        public void ProgressHandler()
        {
            // Setting Value outside the bar's Minimum and Maximum throws, so reported progress
            // must stay within that range.
            progressBar1.Value = progress;
            progressBar1.Update();
        }
        //thread used to populate checkedlist box
        private void threadTables()
        {
            lock (inputTables)
            {
                // A null result means no expected table was found; the dialog then reports this
                // and closes with Abort.
                inputTables = newWoodStock.checkTables(inputPath);

                if (inputTables == null)
                {
                    newWoodStock_message("None of the proper tables could be found please ensure that the names are as follows");
                    this.Invoke((MethodInvoker) delegate { DialogResult = DialogResult.Abort; Close();});
                    return;
                }
                // On the thread started by the constructor this is true, so the list is filled
                // through Invoke; the else branch serves a call made on the UI thread.
                if (this.InvokeRequired)
                {
                    UpdateCheckedListBoxDelegate updater = new UpdateCheckedListBoxDelegate(UpdateCheckedListBox);
                    this.Invoke(updater, inputTables);
                }
                else
                {
                    UpdateCheckedListBox(inputTables);
                }
            }
        }

        /// <summary>
        /// Adds each name already checked, then warns if Yields or Themes is absent. The warning
        /// goes through newWoodStock_message, so the dialog closes once the box is dismissed.
        /// </summary>
        private void UpdateCheckedListBox(List<String> inputTables)
        {
            foreach (String a in inputTables)
            {
                checkedListBox1.Items.Add(a, true);
            }
            if (!checkedListBox1.Items.Contains("Yields") || !checkedListBox1.Items.Contains("Themes") )
            {
                newWoodStock_message("You must have at a minimum the Yields and Themes table to continue. These are required for all operations");
            }
            checkedListBox1.Refresh();
        }

        private void radioButton2_CheckedChanged(object sender, System.EventArgs e)
        {
            if (radioButton2.Checked)
            {
                classType = 1;
            }
        }

        private void radioButton3_CheckedChanged(object sender, System.EventArgs e)
        {
            if (radioButton3.Checked)
            {
                classType = 2;
            }
        }

        private void radioButton1_CheckedChanged(object sender, System.EventArgs e)
        {
            if (radioButton1.Checked)
            {
                classType = 0;
            }
        }

        public void newWoodStock_message(String message)
        {
            this.message = message;
            this.BeginInvoke(new FHandler(messageBoxHandler));  
        }

        /// <summary>
        /// Every message routed here ends the dialog: after the box is dismissed, the form is
        /// re-enabled and closed. FindForm on a form returns the form itself.
        /// </summary>
        public void messageBoxHandler()
        {
            System.Windows.Forms.MessageBox.Show(message ?? "","WoodStock Conversion Tool");
            this.Enabled = true;
            this.FindForm().Close();

        }

        /// <summary>
        /// Runs on the thread started by button1_Click. Yields, Themes and Actions must all be
        /// checked; if only Yields and Themes are, the message is shown and the dialog closes
        /// without importing. Otherwise the names are copied into an ArrayList for startImport.
        /// </summary>
        public void threadStart()
        {
            lock(inputTables)
            {
                if (!inputTables.Contains("Yields") || !inputTables.Contains("Themes") || !inputTables.Contains("Actions"))
                {
                    newWoodStock_message("You must have at a minimum select Yields,Themes and Actions table to continue. These are required for all operations");
                }
                else
                {
                    ArrayList tableList = new ArrayList();
                    foreach(String s in inputTables)
                    {
                        tableList.Add(s);
                    }
                    bool valid = newWoodStock.startImport(inputPath, classType, tableList, true);
                    // On false, the failure message is posted and the dialog closes with Abort. On
                    // true, outputpath is stored before closing with OK, so the caller can read it
                    // once the dialog returns.
                    if (!valid)
                    {
                        this.Invoke((MethodInvoker) delegate{newWoodStock_message("A task failed during import please check your data");
                            newWorkerThread.Abort();
                            DialogResult = DialogResult.Abort;
                            Close();
                        });
                    } else {
                    this.Invoke( (MethodInvoker) delegate{newWorkerThread.Abort(); DialogResult = DialogResult.OK; outputpath = newWoodStock.outputPath; Close();});
                    }
                }
            }
        }



        private void button1_Click(object sender, System.EventArgs e)
        {
            // Keeps the choices fixed while the import runs; only messageBoxHandler sets Enabled
            // back to true.
            this.Enabled = false;
            // Only the tables left checked are imported.
            inputTables.RemoveAll(delegate(String t) { return !checkedListBox1.CheckedItems.Contains(t); });
            newWorkerThread = new Thread(new ThreadStart(threadStart));
            newWorkerThread.Start();
            timer1.Start();
        }
	}
}
