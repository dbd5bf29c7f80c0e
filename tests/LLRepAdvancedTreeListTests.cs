/*
 * Checks that the repository item, copied into a ButtonEdit that is hosted over the Ui.Tree rows,
 * opens a tree dialog from F4 or its button and looks up typed values when the field is left.
 * xUnit builds a fresh instance per test, so picked counts AfterButtonClick raisings within one
 * test only.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using DevExpress.XtraEditors;
using DevExpress.XtraEditors.Controls;
using RallaTor.Model;
using Xunit;

namespace RallaTor.Controls.Tests
{
    public class LLRepAdvancedTreeListTests : HostedEditorTest
    {
        MemoryBll bll = Ui.Tree();
        LLRepAdvancedTreeList item = new LLRepAdvancedTreeList();
        ButtonEdit editor = new ButtonEdit();
        int picked;

        public LLRepAdvancedTreeListTests()
        {
            item.BllInstance = bll;
            item.Buttons.Add(new EditorButton());
            item.AfterButtonClick += () => picked++;
            editor.Properties.Assign(item);
            form = Ui.Host(editor, bll, "Id", "Name");
        }

        [Fact]
        public void ButtonOpensTheTreeAndOkSetsEditValueAndTagWhileCancelRestores()
        {
            // Cancelling the dialog opened by F4 must not raise AfterButtonClick.
            Ui.CancelRestores(editor, () => Ui.Key(editor, Keys.F4));
            Assert.Equal(0, picked);

            // Answer polls from a timer, so it is set up before the click that shows the dialog.
            Ui.Answer(dlg =>
            {
                DevExpress.XtraTreeList.TreeList tree = ((dlgAdvancedTreeList)dlg).Grid;
                // Root, then its second child Right (Id 3), then Right's only child Leaf (Id 4).
                tree.SelectedNode = tree.Nodes[0].Nodes[1].Nodes[0];
                dlg.AcceptButton.PerformClick();
            });
            editor.PerformClick(editor.Properties.Buttons[0]);
            Assert.Equal("4", editor.EditValue);
            Assert.Equal("Leaf", editor.Tag);
            Assert.Equal(1, picked);
        }

        [Fact]
        public void LeavingTheFieldLooksUpTheTypedValueAndAnEmptyOneGivesNull()
        {
            editor.Text = "2";
            Ui.Leave(editor);
            Assert.Equal("Id = '2'", Assert.Single(bll.Filters));
            Assert.Equal("Left", editor.Tag);
            Assert.Equal(1, picked);

            // The lookup keeps a caller-supplied QueryParams object and leaves its filter text
            // empty.
            QueryParams none = new QueryParams();
            item.QueryParams = none;
            editor.Text = "3";
            Ui.Leave(editor);
            Assert.Same(none, item.QueryParams);
            Assert.Equal("", none.GetFilterText());

            // An empty value becomes null without a query, so Filters stays at two.
            editor.EditValue = "";
            Ui.Leave(editor);
            Assert.Null(editor.EditValue);
            Assert.Equal(2, bll.Filters.Count);
        }
    }
}
