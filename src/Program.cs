using System;
using System.Windows.Forms;

namespace WoodStockImportTool
{
    public class Program
    {
        /// <summary>
        /// The main entry point for the application.
        /// </summary>
        [STAThread]
        static void Main()
        {
           
            // This must run before any form or control is created.
            Application.EnableVisualStyles();
            WoodStock run = new WoodStock();
            FormController mForm = new FormController(run);
            Application.Run(mForm);
        }
    }
}
