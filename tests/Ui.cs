using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using RallaTor.Model;
using Xunit;

// WinForms under Mono wants one window at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace RallaTor.Controls.Tests
{
    /// <summary>A BLL over an in-memory table, filtering by the QueryParams' filter text.</summary>
    class MemoryBll : IBLL
    {
        public DataTable Source;
        public List<string> Filters = new List<string>();
        public string ConnectionName, QueryName;

        public void Fill(DataTable table, string connectionName, string queryName, QueryParams queryParams)
        {
            ConnectionName = connectionName;
            QueryName = queryName;
            string filter = queryParams == null ? "" : queryParams.GetFilterText();
            Filters.Add(filter);
            foreach (DataRow row in Source.Select(filter))
                table.ImportRow(row);
        }
    }

    /// <summary>A test of an editor hosted on a form, which is closed afterwards.</summary>
    public abstract class HostedEditorTest : IDisposable
    {
        protected Form form;

        public void Dispose()
        {
            form.Dispose();
        }
    }

    static class Ui
    {
        public static MemoryBll Codes()
        {
            DataTable table = new DataTable();
            table.Columns.Add("Code");
            table.Columns.Add("Name");
            table.Columns.Add("Kind");
            table.Rows.Add("A", "Alpha", "A");
            table.Rows.Add("B", "Beta", "A");
            table.Rows.Add("C", "Gamma", "C");
            table.Rows.Add("O'Neil", "Quoted", "C");
            return new MemoryBll { Source = table };
        }

        /// <summary>Id captioned Key, ParentId captioned Value, Name captioned Display: 1 > (2, 3 > 4).</summary>
        public static MemoryBll Tree()
        {
            DataTable table = new DataTable();
            table.Columns.Add("Id").Caption = "Key";
            table.Columns.Add("ParentId").Caption = "Value";
            table.Columns.Add("Name").Caption = "Display";
            table.Rows.Add("1", "0", "Root");
            table.Rows.Add("2", "1", "Left");
            table.Rows.Add("3", "1", "Right");
            table.Rows.Add("4", "3", "Leaf");
            return new MemoryBll { Source = table };
        }

        /// <summary>Binds the editor to an empty view shaped like the BLL's table and shows it on a form.</summary>
        public static Form Host(Control editor, MemoryBll bll, string valueField, string tagField)
        {
            DataView view = bll.Source.Clone().DefaultView;
            editor.DataBindings.Add("EditValue", view, valueField, false, DataSourceUpdateMode.Never);
            if (tagField != null)
                editor.DataBindings.Add("Tag", view, tagField, false, DataSourceUpdateMode.Never);
            Form form = new Form();
            form.Controls.Add(editor);
            form.Show();
            return form;
        }

        /// <summary>Runs answer on the lookup dialog once it is shown.</summary>
        public static void Answer(Action<dlgAdvancedList> answer)
        {
            Timer timer = new Timer { Interval = 50 };
            timer.Tick += delegate
            {
                dlgAdvancedList dlg = Application.OpenForms.OfType<dlgAdvancedList>().FirstOrDefault(f => f.Visible);
                if (dlg == null)
                    return;
                timer.Dispose();
                answer(dlg);
            };
            timer.Start();
        }

        public static void PickRow(dlgAdvancedList dlg, int row)
        {
            dlg.Grid.CurrentCell = dlg.Grid.Rows[row].Cells[0];
            dlg.AcceptButton.PerformClick();
        }

        /// <summary>Opens the dialog with open, cancels it and checks that EditValue and Tag come back.</summary>
        public static void CancelRestores(DevExpress.XtraEditors.ButtonEdit editor, Action open)
        {
            editor.EditValue = "old";
            editor.Tag = "old tag";
            Answer(dlg => dlg.CancelButton.PerformClick());
            open();
            Assert.Equal("old", editor.EditValue);
            Assert.Equal("old tag", editor.Tag);
        }

        public static void Key(Control editor, Keys key)
        {
            Raise(editor, "OnKeyDown", new KeyEventArgs(key));
        }

        /// <summary>Raises Validating, as leaving the field does.</summary>
        public static CancelEventArgs Leave(Control editor)
        {
            CancelEventArgs e = new CancelEventArgs();
            Raise(editor, "OnValidating", e);
            return e;
        }

        static void Raise(Control control, string method, EventArgs e)
        {
            typeof(Control).GetMethod(method, BindingFlags.Instance | BindingFlags.NonPublic).Invoke(control, new object[] { e });
        }
    }
}
