/*
 * A repository item that gives grid button editors a tree-shaped lookup dialog. Each event stores
 * its sending editor in actEditor, and the lookup methods read and write that editor. Any button
 * and F4 open the dialog through OpenListOfValues, which maps table columns to tree roles by
 * caption. Validating with a non-empty value calls getRow, which filters the query on the bound
 * field and runs it without showing the dialog. Only a found row is copied into the editor's
 * EditValue and Tag binding columns and raises AfterButtonClick. The dialog lives until the next
 * lookup disposes it, and DlgAdvancedTreeList exposes it.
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
    public class LLRepAdvancedTreeList : RepositoryItemButtonEdit
    {
        private ComponentModel.Container components = null;

        /// <summary>
        /// Replaced and disposed by each new lookup, and readable through DlgAdvancedTreeList until
        /// then.
        /// </summary>
        dlgAdvancedTreeList dlg;
        /// <summary>
        /// Saved before the dialog opens and put back if it is cancelled.
        /// </summary>
        object oldEditValue;
        object oldTag;
        /// <summary>
        /// Holds the caller's QueryParams while getRow queries with a temporary clone. It is null
        /// when there were none.
        /// </summary>
        QueryParams oldExternPList;

        IBLL bllInstance;
        QueryParams externPList;
        String connectionName;

        object objView;

        /// <summary>
        /// The editor that the item serves at the moment: the sender of its last ButtonClick,
        /// KeyDown or Validating event.
        /// </summary>
        DevExpress.XtraEditors.ButtonEdit actEditor;



        public LLRepAdvancedTreeList()
        {
            this.InitializeComponent();
            this.ButtonClick += new ButtonPressedEventHandler(LLRepAdvancedTreeList_ButtonClick);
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

        #region Kodi i Designerit LLRepAdvancedTreeList
        /// <summary> 
        /// Metoda Required per mbshtetje te Designerit - nuk modifikohet 
        /// prmbajtja e metodes me editorin e kodit.
        /// </summary>
        private void InitializeComponent()
        {
            ((System.ComponentModel.ISupportInitialize)(this)).BeginInit();
            this.KeyDown += new System.Windows.Forms.KeyEventHandler(this.LLRepAdvancedTreeList_KeyDown);
            this.Validating += new System.ComponentModel.CancelEventHandler(this.LLRepAdvancedTreeList_Validating);
            ((System.ComponentModel.ISupportInitialize)(this)).EndInit();
        }
        #endregion


        public event AfterButtonClickEventHandler AfterButtonClick;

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

        public String ConnectionName
        {
            get { return connectionName; }
            set { connectionName = value; }
        }

        public dlgAdvancedTreeList DlgAdvancedTreeList
        {
            get { return dlg; }
        }

        #endregion

        public void OpenListOfValues()
        {
            // actEditor has no null check here, so an editor event must already have set it.
            oldEditValue = this.actEditor.EditValue;
            oldTag = this.actEditor.Tag;

            if (dlg != null)
                dlg.Dispose();
            dlg = new dlgAdvancedTreeList();
            dlg.dataView = this.actEditor.DataBindings["EditValue"].DataSource as DataView;
            // Rows already in the bound table are removed before the query opens.
            dlg.dataView.Table.Clear();


            dlg.llToolbar.SetDataBinding(dlg.dataView);

            //prezanton te dhenat ne treelist
            foreach (DataColumn item in dlg.dataView.Table.Columns)
            {
                // Captions pick the tree roles: Key gives the node key, Value the parent link, and
                // Display the preview text. If several columns share a caption, the last one wins.
                // A missing caption leaves that role unset.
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
            // Unlike the standalone tree editor, no PopulateColumns call comes before binding.
            dlg.Grid.DataSource = dlg.dataView;

            dlg.llToolbar.Open(bllInstance, connectionName, externPList);

            //mbyll prezantimin e te dhenave ne treelist
            if (dlg.ShowDialog() == DialogResult.OK)
            {
                // AfterButtonClick fires only when a row was chosen. OK on an empty result leaves
                // the editor and listeners untouched.
                if (dlg.BindingContext[dlg.dataView].Count > 0)
                {
                    DataRowView current = this.dlg.BindingContext[this.dlg.dataView].Current as DataRowView;
                    this.actEditor.EditValue = current.Row[this.actEditor.DataBindings["EditValue"].BindingMemberInfo.BindingField].ToString();
                    // Tag gets the text of the column named by the editor's Tag binding. For
                    // example, with Tag bound to Id and a row Id of 7, Tag becomes "7".
                    this.actEditor.Tag = current.Row[this.actEditor.DataBindings["Tag"].BindingMemberInfo.BindingField].ToString();
                    if (this.AfterButtonClick != null)
                    {
                        AfterButtonClick();
                    }
                }
            }
            else
            {
                // On cancel, the saved Tag and value are put back.
                this.actEditor.Tag = oldTag;
                this.actEditor.EditValue = oldEditValue;
            }
        }

        private void LLRepAdvancedTreeList_ButtonClick(object sender, ButtonPressedEventArgs e)
        {
            // Any button kind opens the dialog here, while the list item reacts only to Close.
            actEditor = (DevExpress.XtraEditors.ButtonEdit)sender;
            OpenListOfValues();
        }

        private void getRow()
        {
            if (dlg != null)
                dlg.Dispose();
            dlg = new dlgAdvancedTreeList();
            String field = this.actEditor.DataBindings["EditValue"].BindingMemberInfo.BindingField;
            // Single quotes in the text are doubled inside the literal, so it's becomes 'it''s'.
            String value = "'" + this.actEditor.EditValue.ToString().Replace("'", "''") + "'";

            // Without base parameters, the condition stands alone and nothing is restored later.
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
            // query into the bound view.
            dlg.dataView = this.actEditor.DataBindings["EditValue"].DataSource as DataView;
            dlg.llToolbar.SetDataBinding(dlg.dataView);

            dlg.llToolbar.Open(bllInstance, connectionName, externPList);

            dlg.Grid.DataSource = dlg.dataView;

            // This restores the caller's QueryParams, or null when externPList started out null.
            externPList = oldExternPList;
            // With no result, the editor keeps its text and Tag, and no event is raised.
            if (dlg.BindingContext[dlg.dataView].Count > 0)
            {
                DataRowView current = this.dlg.BindingContext[this.dlg.dataView].Current as DataRowView;
                this.actEditor.EditValue = current.Row[this.actEditor.DataBindings["EditValue"].BindingMemberInfo.BindingField].ToString();
                this.actEditor.Tag = current.Row[this.actEditor.DataBindings["Tag"].BindingMemberInfo.BindingField].ToString();
                if (this.AfterButtonClick != null)
                {
                    AfterButtonClick();
                }
            }
        }

        private void LLRepAdvancedTreeList_KeyDown(object sender, KeyEventArgs e)
        {
            // F4 here uses the editor recorded on this line.
            actEditor = (DevExpress.XtraEditors.ButtonEdit)sender;
            switch (e.KeyCode)
            {
                // Return does nothing here. The lookup runs on Validating instead.
                case Keys.Return:
                    break;
                case Keys.F4:
                    OpenListOfValues();
                    break;

                default:
                    break;
            }
        }

        private void LLRepAdvancedTreeList_Validating(object sender, ComponentModel.CancelEventArgs e)
        {
            actEditor = (DevExpress.XtraEditors.ButtonEdit)sender;
            // An empty value is set to null without a query. This item never cancels validation.
            if (this.actEditor.EditValue.ObjToStr() == "")
            {
                this.actEditor.EditValue = null;
            }
            else
                getRow();
        }
    }
}
