/*
 * A button editor that looks up a row for the typed text or lets the user pick one from a list
 * dialog, filling its bound DataView from a query run through the dialog's toolbar. The button and
 * F4 call OpenListOfValues, which shows the dialog. Return with non-empty text, and Validating,
 * call GetRow, which queries for the text without showing the dialog. Both paths put the dialog's
 * current DataRow in Tag and raise AfterGetRow. The EditValue data binding must exist and point at
 * a DataView before either path runs.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using DevExpress.XtraEditors;
using DevExpress.XtraEditors.Controls;
using RallaTor.Model;
using RallaTor.Utils;
using System.Data;

namespace RallaTor.Controls
{
    public class LLAdvancedList : ButtonEdit
    {
        private System.ComponentModel.Container components = null;
        public event BeforeGetRowEventHandler BeforeGetRow;
        public event AfterGetRowEventHandler AfterGetRow;

        IBLL bllInstance;
        /// <summary>
        /// Base query parameters for the toolbar's Open. GetRow swaps in its own condition for one
        /// Open call and then puts this value back.
        /// </summary>
        QueryParams externPList;
        /// <summary>
        /// GetRow clears this at its start. A BeforeGetRow handler may set it through QPResult, and
        /// it then replaces the equality condition built from the text.
        /// </summary>
        QueryParams qpResult;
        String connectionName;

        /// <summary>
        /// Each path creates a new dialog here and disposes it before returning.
        /// </summary>
        dlgAdvancedList dlg;

        
        public LLAdvancedList()
        {
            this.InitializeComponent();
            this.ButtonClick += new ButtonPressedEventHandler(LLAdvancedList_ButtonClick);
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

        private void InitializeComponent()
        {
                this.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton()});
                this.Properties.Name = "Properties";
                this.Size = new System.Drawing.Size(75, 20);
                this.KeyDown += new KeyEventHandler(LLAdvancedList_KeyDown);
                this.Validating += new CancelEventHandler(LLAdvancedList_Validating);
            

        }

        public IBLL BllInstance
        {
            get { return bllInstance; }
            set { bllInstance = value; }
        }

        public QueryParams QueryParams
        {
            get { return externPList; }
            set { externPList = value; }
        }

        public QueryParams QPResult
        {
            get { return qpResult; }
            set { qpResult = value; }
        }

        public String ConnectionName
        {
            get { return connectionName; }
            set { connectionName = value; }
        }

        private void OpenListOfValues()
        {
            // These are saved so that cancelling the dialog puts the previous value and Tag back.
            object oldEditValue = this.EditValue;
            object oldTag = this.Tag;

            dlg = new dlgAdvancedList();

            dlg.dataView = this.DataBindings["EditValue"].DataSource as DataView;
            // Rows already in the bound table are removed before the toolbar opens the query.
            dlg.dataView.Table.Clear();

            dlg.llToolbar.SetDataBinding(dlg.dataView);
            dlg.Grid.DataSource = dlg.dataView;
            dlg.llToolbar.Open(bllInstance, connectionName, externPList);

            if (dlg.ShowDialog() == DialogResult.OK)
            {
                DataRowView current = null;
                // The view's currency manager in the dialog gives the selected row. With zero
                // rows, Tag and EditValue keep their current values.
                if (dlg.BindingContext[dlg.dataView].Count > 0)
                {
                    current = dlg.BindingContext[dlg.dataView].Current as DataRowView;
                    this.Tag = current.Row;
                    // EditValue becomes the text of the row's column named by the EditValue
                    // binding field. For example, a binding field Code with row value 42 gives
                    // "42".
                    this.EditValue = current.Row[this.DataBindings["EditValue"].BindingMemberInfo.BindingField].ToString();
                }

                if (AfterGetRow != null)
                {
                    AdvancedListEventArgs ea = new AdvancedListEventArgs();
                    // On an empty result the event still fires, with Row left unset.
                    if (dlg.BindingContext[dlg.dataView].Count > 0)
                        ea.Row = current.Row;
                    AfterGetRow(this, ea);
                }
            }
            else
            {
                this.Tag = oldTag;
                this.EditValue = oldEditValue;
            }
            dlg.Dispose();
        }

        private void LLAdvancedList_ButtonClick(object sender, DevExpress.XtraEditors.Controls.ButtonPressedEventArgs e)
        {
            OpenListOfValues();
        }

        public void GetRow()
        {
            qpResult = null;
            String field = this.DataBindings["EditValue"].BindingMemberInfo.BindingField;
            // The text is quoted as a literal with single quotes doubled, so it's becomes 'it''s'.
            String value = "'" + this.EditValue.ToString().Replace("'", "''") + "'";

            // The handler gets the quoted literal as sender and null arguments. If it sets
            // QPResult, that replaces the equality condition below.
            if (BeforeGetRow != null)
                BeforeGetRow(value, null);

            // Saved so that the temporary condition affects only this one Open call.
            QueryParams oldParams = externPList;

            if (qpResult == null)
            {
                QueryParams cond = new QueryParams();
                // Builds field = value, for example Code = 'A1', tagged for all toolbars.
                cond.AddRecursiveConditionParam(QueryParams.PredefinedTags.AllToolbarsTag,
                                                     "AND",
                                                     field,
                                                     "=",
                                                     value);
                externPList = cond;
            }
            else
            {
                externPList = qpResult;
            }

            // Unlike OpenListOfValues, the table is not cleared first and the dialog is never
            // shown. The toolbar's Open only runs the query into the bound view.
            dlg = new dlgAdvancedList();

            dlg.dataView = this.DataBindings["EditValue"].DataSource as DataView;
            dlg.llToolbar.SetDataBinding(dlg.dataView);
            dlg.Grid.DataSource = dlg.dataView;

            dlg.llToolbar.Open(bllInstance, connectionName, externPList);

            // Restores the caller's parameters right after the query, before the result is read.
            externPList = oldParams;
            DataRowView current = null;
            if (dlg.BindingContext[dlg.dataView].Count > 0)
            {
                current = dlg.BindingContext[dlg.dataView].Current as DataRowView;
                // Only Tag is set here. EditValue keeps the typed text.
                this.Tag = current.Row;
            }

            if (AfterGetRow != null)
            {
                AdvancedListEventArgs ea = new AdvancedListEventArgs();
                if (dlg.BindingContext[dlg.dataView].Count > 0)
                    ea.Row = current.Row;
                AfterGetRow(this, ea);
            }
            dlg.Dispose();
        }

        private void LLAdvancedList_KeyDown(object sender, KeyEventArgs e)
        {
            switch (e.KeyCode)
            {
                case Keys.Return:
                    // Return with empty text does nothing, while F4 opens the dialog whatever the
                    // text.
                    if (this.EditValue.ObjToStr() != "")
                        GetRow();
                    break;
                case Keys.F4:
                    OpenListOfValues();
                    break;

                default:
                    break;
            }
        }

        private void LLAdvancedList_Validating(object sender, CancelEventArgs e)
        {
            // Empty text becomes null without a query. Since Return also calls GetRow, pressing
            // Return and then leaving the editor runs the lookup twice.
            if (this.EditValue.ObjToStr() != "")
                GetRow();
            else
                this.EditValue = null;
        }
    }
}
