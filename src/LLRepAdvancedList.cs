/*
 * A repository item for grid button editors. One instance serves every editor made from it, so
 * each event first stores its sender in actEditor, and the lookups work on that editor. A
 * Close-kind button and F4 open a list dialog through OpenListOfValues. Return with text, and
 * Validating with a value, call GetRow, which filters the query on the bound field and runs it
 * without showing the dialog. Both paths copy the found row's EditValue and Tag binding columns
 * into the editor and raise BeforeButtonClick first and AfterButtonClick afterwards. The editor
 * needs EditValue and Tag bindings, with EditValue bound to a DataView.
 */
using System;
using System.Data;
using DevExpress.XtraEditors.Repository;
using RallaTor.Utils;
using ComponentModel = System.ComponentModel;
using DevExpress.XtraEditors.Controls;
using RallaTor.Model;
using System.Windows.Forms;

namespace RallaTor.Controls
{
    public class LLRepAdvancedList : RepositoryItemButtonEdit
    {
        private ComponentModel.Container components = null;

        /// <summary>
        /// The dialog is kept after each lookup so that DlgAdvancedList can expose it. It is
        /// disposed only when the next lookup replaces it.
        /// </summary>
        dlgAdvancedList dlg;
        /// <summary>
        /// Saved before the dialog opens and put back if it is cancelled.
        /// </summary>
        object oldEditValue;
        object oldTag;
        /// <summary>
        /// Holds the caller's QueryParams while GetRow queries with a temporary clone. It is null
        /// when there were none.
        /// </summary>
        QueryParams oldExternPList;

        IBLL bllInstance;
        QueryParams externPList;
        String queryname;
        String connectionName;

        object objView;

        /// <summary>
        /// The editor that the item serves at the moment: the sender of its last ButtonClick,
        /// KeyDown or Validating event.
        /// </summary>
        DevExpress.XtraEditors.ButtonEdit actEditor;

        /// <summary>
        /// Copied into e.Cancel on every Validating. Setting it to true cancels every validation,
        /// whether or not a row was found.
        /// </summary>
        public bool CancelValidating = false;

        public LLRepAdvancedList()
        {
            this.InitializeComponent();
            this.ButtonClick += new ButtonPressedEventHandler(LLRepAdvancedList_ButtonClick);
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
        #region Kodi i Designerit LLRepAdvancedList

        /// <summary> 
        /// Metoda Required per mbshtetje te Designerit - nuk modifikohet 
        /// prmbajtja e metodes me editorin e kodit.
        /// </summary>
        private void InitializeComponent()
        {
            ((System.ComponentModel.ISupportInitialize)(this)).BeginInit();
            this.KeyDown += new System.Windows.Forms.KeyEventHandler(this.LLRepAdvancedList_KeyDown);
            this.Validating += new System.ComponentModel.CancelEventHandler(this.LLRepAdvancedList_Validating);
            ((System.ComponentModel.ISupportInitialize)(this)).EndInit();
        }
        #endregion


        public event AfterButtonClickEventHandler AfterButtonClick;
        public event BeforeButtonClickEventHandler BeforeButtonClick;

        #region Properties
        public object GridView
        {
            get { return objView; }
            set { objView = value; }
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

        public String QueryName
        {
            get { return queryname; }
            set { queryname = value; }
        }

        public String ConnectionName
        {
            get { return connectionName; }
            set { connectionName = value; }
        }

        public dlgAdvancedList DlgAdvancedList
        {
            get { return dlg; }
        }

        #endregion

        public void OpenListOfValues()
        {
            // Raised first, even when the dialog is later cancelled.
            if (this.BeforeButtonClick != null)
            {
                BeforeButtonClick();
            }
            // actEditor is read here without a null check, so an earlier ButtonClick, KeyDown or
            // Validating must already have set it.
            oldEditValue = this.actEditor.EditValue;
            oldTag = this.actEditor.Tag;

            // Disposes the dialog left from the previous lookup before building a new one.
            if (dlg != null)
                dlg.Dispose();
            dlg = new dlgAdvancedList();

            dlg.dataView = this.actEditor.DataBindings["EditValue"].DataSource as DataView;
            // Rows already in the bound table are removed before the query opens.
            dlg.dataView.Table.Clear();

            dlg.llToolbar.SetDataBinding(dlg.dataView);
            dlg.Grid.DataSource = dlg.dataView;
            // Of the four lookup variants, only this one passes a query name to the toolbar.
            dlg.llToolbar.QueryName = queryname;

            dlg.llToolbar.Open(bllInstance, connectionName, externPList);

            if (dlg.ShowDialog() == DialogResult.OK)
            {
                // The null check only guards the copy into the editor. AfterButtonClick fires on
                // OK even when there are zero rows.
                if (dlg.BindingContext[dlg.dataView].Count > 0 && this.actEditor != null)
                {
                    DataRowView current = this.dlg.BindingContext[this.dlg.dataView].Current as DataRowView;
                    this.actEditor.EditValue = current.Row[this.actEditor.DataBindings["EditValue"].BindingMemberInfo.BindingField].ToString();
                    // Tag receives the text of the column named by the editor's Tag binding, not
                    // the DataRow. For example, with Tag bound to Id and a row Id of 7, Tag
                    // becomes "7".
                    this.actEditor.Tag = current.Row[this.actEditor.DataBindings["Tag"].BindingMemberInfo.BindingField].ToString();
                }
                if (this.AfterButtonClick != null)
                {
                    AfterButtonClick();
                }
            }
            else if (this.actEditor != null)
            {
                this.actEditor.Tag = oldTag;
                this.actEditor.EditValue = oldEditValue;
            }
        }

        private void LLRepAdvancedList_ButtonClick(object sender, ButtonPressedEventArgs e)
        {
            actEditor = (DevExpress.XtraEditors.ButtonEdit)sender;
            // Only a Close-kind button opens the dialog. Any other button just records the editor.
            if (e.Button.Kind == ButtonPredefines.Close)
            {
                OpenListOfValues();
            }
        }

        /// <summary>
        /// When a base QueryParams exists, the equality condition is added to a clone of it, and the
        /// caller's object, untouched, is put back afterwards.
        /// </summary>
        public void GetRow()
        {
            if (this.BeforeButtonClick != null)
            {
                BeforeButtonClick();
            }
            if (dlg != null)
                dlg.Dispose();
            dlg = new dlgAdvancedList();
            String field = this.actEditor.DataBindings["EditValue"].BindingMemberInfo.BindingField;
            // Single quotes in the text are doubled inside the literal, so it's becomes 'it''s'.
            String value = "'" + this.actEditor.EditValue.ToString().Replace("'", "''") + "'";

            // Without base parameters, the condition stands alone and there is nothing to restore.
            // With them, the condition is added with AND to a clone.
            if (externPList == null)
            {
                QueryParams cond = new QueryParams();
                cond.AddRecursiveConditionParam(QueryParams.PredefinedTags.AllToolbarsTag,
                                                 "AND",
                                                 field,
                                                 "=",
                                                 value);
                externPList = cond;
                oldExternPList = null;
            }
            else
            {
                oldExternPList = externPList;
                externPList = externPList.Clone();
                externPList.AddRecursiveConditionParam(QueryParams.PredefinedTags.AllToolbarsTag,
                                                     "AND",
                                                     field,
                                                     "=",
                                                     value);
            }
            // The table is not cleared and the dialog is not shown. The toolbar's Open runs the
            // query into the bound view, and the grid is bound afterwards.
            dlg.dataView = this.actEditor.DataBindings["EditValue"].DataSource as DataView;
            dlg.llToolbar.SetDataBinding(dlg.dataView);
            dlg.llToolbar.Open(bllInstance, connectionName, externPList);
            dlg.Grid.DataSource = dlg.dataView;
            // Without base params, oldExternPList is null, so the caller's null comes back.
            externPList = oldExternPList;
            // With no result, the editor keeps its text and Tag, and AfterButtonClick still fires
            // below.
            if (dlg.BindingContext[dlg.dataView].Count > 0)
            {
                DataRowView current = this.dlg.BindingContext[this.dlg.dataView].Current as DataRowView;
                if (this.actEditor != null)
                {
                    this.actEditor.EditValue = current.Row[this.actEditor.DataBindings["EditValue"].BindingMemberInfo.BindingField].ToString();
                    this.actEditor.Tag = current.Row[this.actEditor.DataBindings["Tag"].BindingMemberInfo.BindingField].ToString();
                }
            }

            if (this.AfterButtonClick != null)
            {
                AfterButtonClick();
            }
        }

        private void LLRepAdvancedList_KeyDown(object sender, KeyEventArgs e)
        {
            actEditor = (DevExpress.XtraEditors.ButtonEdit)sender;
            switch (e.KeyCode)
            {
                case Keys.Return:
                    // This tests Text, while Validating tests EditValue. Return with text and then
                    // leaving the editor runs the lookup twice.
                    if (this.actEditor.Text != "")
                    {
                        GetRow();
                    }
                    break;
                case Keys.F4:
                    OpenListOfValues();
                    break;

                default:
                    break;
            }
        }

        private void LLRepAdvancedList_Validating(object sender, ComponentModel.CancelEventArgs e)
        {
            actEditor = (DevExpress.XtraEditors.ButtonEdit)sender;
            // An empty value becomes null without a query.
            if (this.actEditor.EditValue.ObjToStr() != "")
                GetRow();
            else
                this.actEditor.EditValue = null;

            // Applied after the lookup, whatever its outcome.
            e.Cancel = CancelValidating;
        }
    }
}
