using System;
using System.Data;
using System.IO;

namespace RallaTor.Controls
{
    /// <summary>Raised by LLAdvancedList.GetRow with the quoted value as sender and no arguments.</summary>
    public delegate void BeforeGetRowEventHandler(object sender, AdvancedListEventArgs e);
    public delegate void AfterGetRowEventHandler(object sender, AdvancedListEventArgs e);
    public delegate void BeforeButtonClickEventHandler();
    public delegate void AfterButtonClickEventHandler();
    public delegate void OnLogEndedEventHandler(string logName);
    public delegate void OnWriteLogEventHandler(StreamWriter file, string message);

    public class AdvancedListEventArgs : EventArgs
    {
        /// <summary>The row picked or found; null when there was none.</summary>
        public DataRow Row { get; set; }
    }
}
