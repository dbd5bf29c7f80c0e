/*
 * Runs a demo window with one editor of each lookup kind, all backed by the two in-memory tables
 * of ExampleBll. ExampleBll.Fill picks Codes or Tree by the name of the table it is asked to fill,
 * then copies in the rows that match the QueryParams filter. Add binds each editor's EditValue,
 * and Tag when asked, to a view of an empty copy of the source table. Whatever an editor picks is
 * shown in the bottom label by Picked and written to the event log.
 */
using System;
using System.Data;
using System.Windows.Forms;
using DevExpress.XtraEditors;
using DevExpress.XtraEditors.Controls;
using RallaTor.Controls;
using RallaTor.Model;

namespace RallaTor.Example
{
    /// <summary>
    /// The example's data access: small in-memory tables, filtered by the QueryParams' filter text.
    /// </summary>
    class ExampleBll : IBLL
    {
        /// <summary>
        /// Shared by every ExampleBll and by the form, which clones their schemas in Add; the
        /// static constructor fills them once, before first use.
        /// </summary>
        public static readonly DataTable Codes = new DataTable("Codes");
        public static readonly DataTable Tree = new DataTable("Tree");

        static ExampleBll()
        {
            Codes.Columns.Add("Code");
            Codes.Columns.Add("Name");
            Codes.Rows.Add("EUR", "Euro");
            Codes.Rows.Add("USD", "US dollar");
            Codes.Rows.Add("ALL", "Albanian lek");
            // The quote in O'X exercises literal quoting: a filter for it reaches Select as
            // 'O''X'.
            Codes.Rows.Add("O'X", "A code with a quote");
            // Rows nest by ParentId: no row has Id 0, so Europe is a root, with Albania and Italy
            // under it and Tirana under Albania.
            Tree.Columns.Add("Id").Caption = "Key";
            Tree.Columns.Add("ParentId").Caption = "Value";
            Tree.Columns.Add("Name").Caption = "Display";
            Tree.Rows.Add("1", "0", "Europe");
            Tree.Rows.Add("2", "1", "Albania");
            Tree.Rows.Add("3", "2", "Tirana");
            Tree.Rows.Add("4", "1", "Italy");
        }

        public void Fill(DataTable table, string connectionName, string queryName, QueryParams queryParams)
        {
            // Any table not named Tree reads from Codes. A clone made in Add keeps its source's
            // TableName, so it maps back to the right source. connectionName and queryName are not
            // used.
            DataTable source = table.TableName == Tree.TableName ? Tree : Codes;
            // An empty filter selects every row, and ImportRow copies each match, so the static
            // tables are not changed.
            foreach (DataRow row in source.Select(queryParams == null ? "" : queryParams.GetFilterText()))
                table.ImportRow(row);
        }
    }

    class ExampleForm : Form
    {
        readonly LLEventLog log = new LLEventLog(AppDomain.CurrentDomain.BaseDirectory);
        readonly Label picked = new Label { AutoSize = true };
        readonly TableLayoutPanel panel = new TableLayoutPanel { Dock = DockStyle.Fill, ColumnCount = 2, AutoSize = true };

        ExampleForm()
        {
            Text = "RallaTor.Controls example";
            Width = 480;
            IBLL bll = new ExampleBll();

            LLAdvancedList list = new LLAdvancedList { BllInstance = bll };
            list.AfterGetRow += RowPicked;
            Add("LLAdvancedList (Code)", list, ExampleBll.Codes, "Code", null);

            LLAdvancedTreeList tree = new LLAdvancedTreeList { BllInstance = bll };
            tree.AfterGetRow += RowPicked;
            Add("LLAdvancedTreeList (Id)", tree, ExampleBll.Tree, "Id", null);

            // The button goes on the item before Assign, which takes the item's buttons as they
            // are at that moment.
            LLRepAdvancedList repList = new LLRepAdvancedList { BllInstance = bll, QueryName = "Codes" };
            repList.Buttons.Add(new EditorButton(ButtonPredefines.Close));
            ButtonEdit repListEditor = new ButtonEdit();
            repListEditor.Properties.Assign(repList);
            repList.AfterButtonClick += () => Picked("LLRepAdvancedList", repListEditor.EditValue + ", " + repListEditor.Tag);
            Add("LLRepAdvancedList (Code, Tag Name)", repListEditor, ExampleBll.Codes, "Code", "Name");

            LLRepAdvancedTreeList repTree = new LLRepAdvancedTreeList { BllInstance = bll };
            repTree.Buttons.Add(new EditorButton());
            ButtonEdit repTreeEditor = new ButtonEdit();
            repTreeEditor.Properties.Assign(repTree);
            repTree.AfterButtonClick += () => Picked("LLRepAdvancedTreeList", repTreeEditor.EditValue + ", " + repTreeEditor.Tag);
            Add("LLRepAdvancedTreeList (Id, Tag Name)", repTreeEditor, ExampleBll.Tree, "Id", "Name");

            panel.Controls.Add(picked);
            panel.SetColumnSpan(picked, 2);
            Controls.Add(panel);
        }

        /// <summary>Binds the editor to a view of its own empty copy of source and lays it out.</summary>
        void Add(string caption, ButtonEdit editor, DataTable source, string valueField, string tagField)
        {
            // Clone copies the columns and the table name but no rows, so each editor starts on an
            // empty view of its own.
            DataView view = source.Clone().DefaultView;
            // Never keeps edits in the editor from being written back into the view.
            editor.DataBindings.Add("EditValue", view, valueField, false, DataSourceUpdateMode.Never);
            if (tagField != null)
                editor.DataBindings.Add("Tag", view, tagField, false, DataSourceUpdateMode.Never);
            editor.Width = 200;
            panel.Controls.Add(new Label { Text = caption, AutoSize = true });
            panel.Controls.Add(editor);
        }

        void RowPicked(object sender, AdvancedListEventArgs e)
        {
            // A picked Codes row shows as, for example, "LLAdvancedList: EUR, Euro".
            Picked(sender.GetType().Name, e.Row == null ? "no row" : string.Join(", ", e.Row.ItemArray));
        }

        void Picked(string editor, string row)
        {
            picked.Text = editor + ": " + row;
            log.WriteLog("INFO", picked.Text);
        }

        [STAThread]
        static void Main()
        {
            Application.Run(new ExampleForm());
        }
    }
}
