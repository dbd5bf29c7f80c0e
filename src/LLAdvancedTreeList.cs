/*
 * A button editor whose lookup dialog shows the rows as a tree, filled from a query run through
 * the dialog's toolbar. The button and F4 call OpenListOfValues, which maps table columns to the
 * tree's key, parent and preview roles by caption and then shows the dialog. Validating with
 * non-empty text calls getRow, a hidden lookup using an equality condition on the bound field.
 * Both paths put the dialog's current DataRow in Tag and raise AfterGetRow. The EditValue binding
 * must point at a DataView.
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
using DevExpress.XtraTreeList.Columns;

namespace RallaTor.Controls
{
    public class LLAdvancedTreeList : ButtonEdit
    {
        private System.ComponentModel.Container components = null;
        public event AfterGetRowEventHandler AfterGetRow;

        IBLL bllInstance;
        /// <summary>
        /// Base parameters for the dialog's query. getRow replaces them with its own condition only
        /// for the duration of one Open call.
        /// </summary>
        QueryParams externPList;
        String connectionName;

        /// <summary>
        /// Each path creates a new dialog here and disposes it before returning.
        /// </summary>
        dlgAdvancedTreeList dlg;


        public LLAdvancedTreeList()
        {
            this.InitializeComponent();
            this.ButtonClick += new ButtonPressedEventHandler(LLAdvancedTreeList_ButtonClick);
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
            this.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton()});
            this.Properties.Name = "Properties";
            this.Size = new System.Drawing.Size(75, 20);
            this.KeyDown += new KeyEventHandler(LLAdvancedTreeList_KeyDown);
            this.Validating += new CancelEventHandler(LLAdvancedTreeList_Validating);
        }
        #endregion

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

        public String ConnectionName
        {
            get { return connectionName; }
            set { connectionName = value; }
        }

        private void OpenListOfValues()
        {
            // Saved so that a cancelled dialog leaves EditValue and Tag as they were.
            object oldEditValue = this.EditValue;
            object oldTag = this.Tag;

            dlg = new dlgAdvancedTreeList();

            dlg.dataView = this.DataBindings["EditValue"].DataSource as DataView;
            // Rows already in the bound table are removed before the query opens.
            dlg.dataView.Table.Clear();

            dlg.llToolbar.SetDataBinding(dlg.dataView);

            //prezanton te dhenat ne treelist

            foreach (DataColumn item in dlg.dataView.Table.Columns)
            {
                // Captions, not column names, pick the tree roles: Key gives the node key, Value
                // the parent link, and Display the preview text. If several columns share a
                // caption, the last one wins. A caption that no column has leaves that role unset.
                if (item.Caption == "Key")
                {
                    dlg.Grid.KeyFieldName = item.ColumnName;
                }
                if(item.Caption == "Value")
                {
                    dlg.Grid.ParentFieldName = item.ColumnName;
                }
                if(item.Caption == "Display")
                {
                    dlg.Grid.PreviewFieldName = item.ColumnName;
                }
            }
            // Columns are built after the role fields are set and before the data source is
            // assigned. getRow skips both the role mapping and this step.
            dlg.Grid.PopulateColumns(); 
            dlg.Grid.DataSource = dlg.dataView;
            dlg.llToolbar.Open(bllInstance, connectionName, externPList);

            //mbyll prezantimin e te dhenave ne treelist
            if (dlg.ShowDialog() == DialogResult.OK)
            {
                DataRowView current = null;
                // With zero rows on OK, Tag and EditValue keep their current values.
                if (dlg.BindingContext[dlg.dataView].Count > 0)
                {
                    current = dlg.BindingContext[dlg.dataView].Current as DataRowView;
                    this.Tag = current.Row;
                    // EditValue takes the text of the column named by the binding field. For
                    // example, Code holding 42 gives "42".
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

        private void LLAdvancedTreeList_ButtonClick(object sender, DevExpress.XtraEditors.Controls.ButtonPressedEventArgs e)
        {
            OpenListOfValues();
        }

        private void getRow()
        {
            QueryParams oldParams = externPList;

            // The column to match is the one the EditValue binding points at.
            String field = this.DataBindings["EditValue"].BindingMemberInfo.BindingField;

            QueryParams cond = new QueryParams();
            // Single quotes in the text are doubled inside the literal, so it's becomes 'it''s'.
            String value = "'" + this.EditValue.ToString().Replace("'", "''") + "'";
            // Unlike the list editor, no event can replace this condition. It takes the place of
            // the base parameters for this call and is not combined with them.
            cond.AddRecursiveConditionParam(QueryParams.PredefinedTags.AllToolbarsTag,
                                                 "AND",
                                                 field,
                                                 "=",
                                                 value);
            externPList = cond;

            // The dialog is never shown and the table is not cleared. The toolbar's Open only runs
            // the query into the bound view.
            dlg = new dlgAdvancedTreeList();
            dlg.dataView = this.DataBindings["EditValue"].DataSource as DataView;
            dlg.llToolbar.SetDataBinding(dlg.dataView);
            dlg.Grid.DataSource = dlg.dataView; 
            dlg.llToolbar.Open(bllInstance, connectionName, externPList);

            // Puts the caller's parameters back as soon as the query has run.
            externPList = oldParams;
            DataRowView current = null;
            if (dlg.BindingContext[dlg.dataView].Count > 0)
            {
                current = dlg.BindingContext[dlg.dataView].Current as DataRowView;
                // Only Tag changes. The typed text stays in EditValue.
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

        private void LLAdvancedTreeList_KeyDown(object sender, KeyEventArgs e)
        {
            switch (e.KeyCode)
            {
                // Return is handled only to do nothing, so the lookup happens on Validating.
                case Keys.Return:
                    break;
                case Keys.F4:
                    OpenListOfValues();
                    break;
            }

        }

        private void LLAdvancedTreeList_Validating(object sender, CancelEventArgs e)
        {
            // Empty text is set to null without running a query.
            if (this.EditValue.ObjToStr() != "")
                getRow();
            else
                this.EditValue = null;

        }
    }
}
