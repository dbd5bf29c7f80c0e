/*
 * Tests LLAdvancedTreeList over an in-memory tree BLL. The tests check how the dialog nests the
 * nodes, the node accepted with OK, a lookup on leaving the field, and the empty-value case.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Windows.Forms;
using Xunit;

namespace RallaTor.Controls.Tests
{
    public class LLAdvancedTreeListTests : HostedEditorTest
    {
        MemoryBll bll = Ui.Tree();
        LLAdvancedTreeList editor = new LLAdvancedTreeList();
        List<DataRow> found = new List<DataRow>();

        public LLAdvancedTreeListTests()
        {
            editor.BllInstance = bll;
            editor.AfterGetRow += (sender, e) => found.Add(e.Row);
            form = Ui.Host(editor, bll, "Id", null);
        }

        [Fact]
        public void TreeNestsByKeyAndValueCaptionsAndOkTakesThePickedNode()
        {
            // The first opening is cancelled and must leave EditValue and Tag as they were, with
            // no row reported.
            Ui.CancelRestores(editor, () => editor.PerformClick(editor.Properties.Buttons[0]));
            Assert.Empty(found);

            TreeNode[] roots = null;
            Ui.Answer(dlg =>
            {
                DevExpress.XtraTreeList.TreeList tree = ((dlgAdvancedTreeList)dlg).Grid;
                roots = tree.Nodes.Cast<TreeNode>().ToArray();
                // Picks the root's second child, which the asserts below expect to be the row with
                // Id 3 and Name Right.
                tree.SelectedNode = roots[0].Nodes[1];
                dlg.AcceptButton.PerformClick();
            });
            Ui.Key(editor, Keys.F4);

            Assert.Single(roots);
            Assert.EndsWith("(Root)", roots[0].Text);
            Assert.Equal(2, roots[0].Nodes.Count);
            // The selected node has a child of its own, so the tree nests below the first level
            // too; the parenthesised text is the preview field.
            Assert.EndsWith("(Leaf)", roots[0].Nodes[1].Nodes[0].Text);
            Assert.Equal("3", editor.EditValue);
            Assert.Equal("Right", ((DataRow)editor.Tag)["Name"]);
            Assert.Same(editor.Tag, found.Single());
        }

        [Fact]
        public void LeavingTheFieldLooksUpTheTypedValueAndAnEmptyOneGivesNull()
        {
            editor.Text = "4";
            Ui.Leave(editor);
            // The typed key is quoted and filtered on the Id field.
            Assert.Equal("Id = '4'", bll.Filters.Single());
            Assert.Equal("Leaf", ((DataRow)editor.Tag)["Name"]);
            Assert.Same(editor.Tag, found.Single());

            editor.EditValue = "";
            Ui.Leave(editor);
            Assert.Null(editor.EditValue);
            // Clearing the field gives null with no second query.
            Assert.Single(bll.Filters);
        }
    }
}
