using System;
using System.Windows.Forms;
using Global;
using System.Management;

namespace WoodStockImportTool

{
    /// <summary>
    /// Event signatures the import raises; SITDialog subscribes to all four, and to PauseAndPrompt.
    /// </summary>
    public delegate void Message(String Message);
    public delegate void SetProgress(int progress);
    public delegate void TaskMessage(String Message);
    public delegate void TableChanged(String table);

}
