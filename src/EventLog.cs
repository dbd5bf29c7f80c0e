/*
 * A DataSet holding one table, Config, with State, MaxSize and CurrentLog columns. Its DataSetName
 * and table name give the EventLog and Config element names that the log tests write by hand.
 */
using System;
using System.Data;

namespace RallaTor.Controls
{
    /// <summary>
    /// LLEventLog's settings, as kept in EventLog.xml: one Config row with State, MaxSize and CurrentLog.
    /// </summary>
    public class EventLog : DataSet
    {
        public EventLog()
        {
            DataSetName = "EventLog";
            Config = new ConfigDataTable();
            Tables.Add(Config);
        }

        public ConfigDataTable Config { get; private set; }

        public class ConfigDataTable : DataTable
        {
            public ConfigDataTable() : base("Config")
            {
                Columns.Add("State", typeof(String));
                Columns.Add("MaxSize", typeof(Int32));
                Columns.Add("CurrentLog", typeof(String));
            }

            public DataRow AddConfigRow(String State, Int32 MaxSize, String CurrentLog)
            {
                // The values go in by column position, so the arguments must keep the order in
                // which the constructor adds the columns.
                return Rows.Add(State, MaxSize, CurrentLog);
            }
        }
    }
}
