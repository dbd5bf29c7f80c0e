// Stand-in for DevExpress (DevExpress.XtraTreeList): a TreeView that nests the rows of a DataView by
// key and parent fields; only the members this project calls.
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Windows.Forms;
using DevExpress.XtraTreeList.Columns;

namespace DevExpress.XtraTreeList.Columns
{
    public class TreeListColumn
    {
        public string FieldName { get; set; }
    }
}

namespace DevExpress.XtraTreeList
{
    public class TreeList : TreeView
    {
        DataView dataSource;

        public TreeList()
        {
            HideSelection = false;
            Columns = new List<TreeListColumn>();
        }

        public string KeyFieldName { get; set; }
        public string ParentFieldName { get; set; }
        public string PreviewFieldName { get; set; }
        public List<TreeListColumn> Columns { get; private set; }

        /// <summary>The rows shown; the nodes follow every change of the view.</summary>
        public DataView DataSource
        {
            get { return dataSource; }
            set
            {
                if (dataSource != null) dataSource.ListChanged -= DataSource_ListChanged;
                dataSource = value;
                if (dataSource != null) dataSource.ListChanged += DataSource_ListChanged;
                LoadNodes();
            }
        }

        /// <summary>Makes one column for each field of the view.</summary>
        public void PopulateColumns()
        {
            Columns.Clear();
            if (dataSource != null)
                foreach (DataColumn column in dataSource.Table.Columns)
                    Columns.Add(new TreeListColumn { FieldName = column.ColumnName });
        }

        void DataSource_ListChanged(object sender, ListChangedEventArgs e)
        {
            LoadNodes();
        }

        /// <summary>
        /// One node per row, nested under the row whose key equals its parent; a row whose parent
        /// matches no key is a root. Each node's Tag is its row's index in the view.
        /// </summary>
        void LoadNodes()
        {
            BeginUpdate();
            Nodes.Clear();
            int count = dataSource == null ? 0 : dataSource.Count;
            TreeNode[] nodes = new TreeNode[count];
            Dictionary<string, TreeNode> byKey = new Dictionary<string, TreeNode>();
            for (int i = 0; i < count; i++)
            {
                DataRowView row = dataSource[i];
                string text = string.Join("  ", row.Row.ItemArray);
                if (!string.IsNullOrEmpty(PreviewFieldName))
                    text += "  (" + row[PreviewFieldName] + ")";
                nodes[i] = new TreeNode(text) { Tag = i };
                if (!string.IsNullOrEmpty(KeyFieldName))
                    byKey[row[KeyFieldName].ToString()] = nodes[i];
            }
            for (int i = 0; i < count; i++)
            {
                TreeNode parent;
                if (!string.IsNullOrEmpty(ParentFieldName) && byKey.TryGetValue(dataSource[i][ParentFieldName].ToString(), out parent))
                    parent.Nodes.Add(nodes[i]);
                else
                    Nodes.Add(nodes[i]);
            }
            ExpandAll();
            EndUpdate();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing) DataSource = null;
            base.Dispose(disposing);
        }

        /// <summary>The selected node's row becomes the current row of the view.</summary>
        protected override void OnAfterSelect(TreeViewEventArgs e)
        {
            base.OnAfterSelect(e);
            BindingContext[dataSource].Position = (int)e.Node.Tag;
        }
    }
}
