/*
 * Appends timestamped lines to a log file whose settings (state, a size value and the current file
 * name) live in EventLog.xml under ExeDir. LoadConfig creates that XML with a default row when it
 * is missing and reads the first Config row. WriteLog reloads the settings while the last load
 * failed, filters by state, and moves to a new file once the current one is over 2 MB. Each new
 * file name is written back to the XML, so later loads continue with that file. OnWriteLog lets a
 * handler write the line itself, and OnLogEnded reports each file left by a rollover.
 */
using Microsoft.Win32;
using System;
using System.ComponentModel;
using System.IO;
using System.Data;

namespace RallaTor.Controls
{
    public class LLEventLog : Component
    {
        /// <summary>
        /// Static, so every instance shares one directory. It is joined directly to file names, so
        /// it must end with a path separator.
        /// </summary>
        public static string ExeDir;

        private System.ComponentModel.Container components = null;

        /// <summary>
        /// Stays false until a Config row has been read, and WriteLog retries LoadConfig for as
        /// long as it is false.
        /// </summary>
        bool loaded = false;
        EventLog ds;
        string state;
        int maxSize;
        readonly long maxFileSize = 2097152; // 2MB
        string currentLog;

        public event OnLogEndedEventHandler OnLogEnded;
        public event OnWriteLogEventHandler OnWriteLog;

        /// <summary>
        /// This constructor sets no ExeDir and loads no settings. The first WriteLog loads them
        /// from whatever ExeDir holds at that time.
        /// </summary>
        public LLEventLog(System.ComponentModel.IContainer container)
        {
            container.Add(this);

            InitializeComponent();

        }

        public LLEventLog(String exeDir)
        {
            InitializeComponent();

            ExeDir = exeDir;
            LoadConfig();

        }

        public void LoadConfig()
        {

            loaded = false;

            ds = new EventLog();

            // A missing settings file gets a default row with state ON and an empty current log,
            // so the first write starts a new log file.
            if (!File.Exists(ExeDir + "EventLog.xml"))
            {
                ds.Config.Clear();
                ds.Config.AddConfigRow("ON", 2500, "");
                ds.AcceptChanges();
                ds.WriteXml(ExeDir + "EventLog.xml", XmlWriteMode.IgnoreSchema);
            }
            try
            {
                ds.Clear();
                ds.ReadXml(ExeDir + "EventLog.xml");
                // With no Config row, loaded stays false and nothing gets written. A MaxSize value
                // that does not parse also ends in the catch.
                if (ds.Config.Rows.Count > 0)
                {
                    state = ds.Config.Rows[0]["State"].ToString();
                    maxSize = Int32.Parse(ds.Config.Rows[0]["MaxSize"].ToString());
                    currentLog = ds.Config.Rows[0]["CurrentLog"].ToString();
                    loaded = true;
                }
            }
            catch (Exception e)
            {
                Console.WriteLine(e.Message);
                loaded = false;
            }
        }

        public void WriteLog(string errorType, string message)
        {
            if (!loaded)
                LoadConfig();

                // If the config still did not load, nothing is written.
                if (loaded && state.ToUpper() != "OFF")
                {

                    // State ON logs everything, and ONLY_ERRORS logs only when errorType is
                    // exactly "ERROR". The state test ignores case, but errorType is
                    // case-sensitive. Any other state logs nothing.
                    if (state.ToUpper() == "ON" || (state.ToUpper() == "ONLY_ERRORS" && errorType == "ERROR"))
                    {
                        StreamWriter file = null;
                        try
                        {
                            // An empty currentLog gets a new file before it is opened for
                            // appending.
                            checkLogExistence();

                            file = new StreamWriter(currentLog, true);

                            // The size is checked when the file is opened. The write that takes a
                            // file past 2 MB still goes into it, and the next write rolls over.
                            if (file.BaseStream.Length > maxFileSize)
                            {
                                string oldLogName = currentLog;
                                file.Close();
                                // Emptying the name makes checkLogExistence create a new
                                // timestamped file and record it.
                                currentLog = "";
                                checkLogExistence();

                                if (OnLogEnded != null)
                                    OnLogEnded(oldLogName);

                                file = new StreamWriter(currentLog, true);
                            }

                            // A handler, if present, does all the writing. Otherwise the line is
                            // the current time, three spaces and the message.
                            if (OnWriteLog != null)
                                OnWriteLog(file, message);
                            else
                                file.WriteLine(DateTime.Now.ToString() + "   " + message);

                        }
                        catch (Exception e)
                        {
                            // Write failures are printed to the console and not rethrown.
                            Console.WriteLine(e.Message);
                        }
                        finally
                        {
                            if (file != null)
                                file.Close();
                        }
                    }
                }
        }

        public void WriteLog(Exception e)
        {
            WriteLog("ERROR", e.ToString());
        }

        private void checkLogExistence()
        {
            if (currentLog == "")
            {
                // The name has year, month, day, hour, minute and second without zero padding, so
                // month 3 and minute 7 appear as 3 and 7.
                string logName = ExeDir + "EventLog " + DateTime.Now.Year.ToString() + "-" + DateTime.Now.Month.ToString() +
                              "-" + DateTime.Now.Day.ToString() + " " + DateTime.Now.Hour.ToString() + "-" +
                              DateTime.Now.Minute.ToString() + "-" + DateTime.Now.Second.ToString() + ".log";
                // File.Create replaces any file of that name and is closed at once, so the
                // StreamWriter can open it.
                File.Create(logName).Close();

                ds.Config.Rows[0]["CurrentLog"] = logName;
                currentLog = logName;

                // Saving the new name lets the next LoadConfig continue in this file.
                ds.WriteXml(ExeDir + "EventLog.xml");
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
        }

        #region Vlerat e webb Designerit

        /// <summary> 
        /// Metoda Required per mbshtetje te Designerit - nuk modifikohet 
        /// prmbajtja e metodes me editorin e kodit.
        /// </summary>
        private void InitializeComponent()
        {
        }

        #endregion
    }
}
