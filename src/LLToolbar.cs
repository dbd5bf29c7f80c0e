using System;
using System.Data;
using System.Windows.Forms;
using RallaTor.Model;

namespace RallaTor.Controls
{
    /// <summary>
    /// The lookup dialogs' toolbar: loads the bound view through the BLL.
    /// </summary>
    public class LLToolbar : ToolStrip
    {
        DataView dataView;
        String queryName;

        public String QueryName
        {
            get { return queryName; }
            set { queryName = value; }
        }

        public void SetDataBinding(DataView view)
        {
            dataView = view;
        }

        /// <summary>
        /// Replaces the rows of the bound view's table with those that the BLL gives.
        /// </summary>
        public void Open(IBLL bll, String connectionName, QueryParams queryParams)
        {
            dataView.Table.Clear();
            bll.Fill(dataView.Table, connectionName, queryName, queryParams);
        }
    }
}
