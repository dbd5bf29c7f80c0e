/*
 * Tests LLRepAdvancedList through a plain ButtonEdit that takes it by Assign. The tests record the
 * Before and After button events and check the filters, EditValue, and a Tag bound to the Name
 * string.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using DevExpress.XtraEditors;
using DevExpress.XtraEditors.Controls;
using RallaTor.Model;
using Xunit;

namespace RallaTor.Controls.Tests
{
    public class LLRepAdvancedListTests : HostedEditorTest
    {
        MemoryBll bll = Ui.Codes();
        LLRepAdvancedList item = new LLRepAdvancedList();
        ButtonEdit editor = new ButtonEdit();
        List<string> events = new List<string>();

        public LLRepAdvancedListTests()
        {
            item.BllInstance = bll;
            item.QueryName = "codes";
            item.Buttons.Add(new EditorButton(ButtonPredefines.Close));
            item.BeforeButtonClick += () => events.Add("before");
            item.AfterButtonClick += () => events.Add("after");
            // Assign comes after the button and the handlers are set up on the item.
            editor.Properties.Assign(item);
            form = Ui.Host(editor, bll, "Code", "Name");
        }

        [Fact]
        public void CloseButtonOpensTheListAndOkSetsEditValueAndTag()
        {
            // A button of another kind than the item's Close button opens nothing and queries
            // nothing.
            editor.PerformClick(new EditorButton(ButtonPredefines.Ellipsis));
            Assert.Empty(bll.Filters);

            Ui.Answer(dlg => Ui.PickRow(dlg, 2));
            editor.PerformClick(editor.Properties.Buttons[0]);

            Assert.Equal("codes", bll.QueryName);
            Assert.Equal("C", editor.EditValue);
            // Tag here is the bound Name text, not a DataRow as with LLAdvancedList.
            Assert.Equal("Gamma", editor.Tag);
            Assert.Equal(new[] { "before", "after" }, events);
        }

        [Fact]
        public void CancelPutsBackEditValueAndTag()
        {
            Ui.CancelRestores(editor, () => Ui.Key(editor, Keys.F4));
            Assert.Single(bll.Filters);
            // Only "before" is recorded, because AfterButtonClick is not raised when the dialog is
            // cancelled.
            Assert.Equal(new[] { "before" }, events);
        }

        [Fact]
        public void TypedLookupAddsTheConditionToTheBaseQueryParamsAndPutsThemBack()
        {
            QueryParams kindA = new QueryParams();
            kindA.AddRecursiveConditionParam(QueryParams.PredefinedTags.AllToolbarsTag, "AND", "Kind", "=", "'A'");
            item.QueryParams = kindA;
            item.CancelValidating = true;
            editor.Text = "b";
            // With CancelValidating set, Validating comes back cancelled even though the lookup
            // found a row.
            Assert.True(Ui.Leave(editor).Cancel);
            // The typed condition goes after the base conditions, joined by AND.
            Assert.Equal("Kind = 'A' AND Code = 'b'", bll.Filters.Last());
            Assert.Equal("B", editor.EditValue);
            Assert.Equal("Beta", editor.Tag);
            Assert.Same(kindA, item.QueryParams);
            // The lookup worked on a copy, so the caller's object is unchanged and still the same
            // instance.
            Assert.Equal("Kind = 'A'", kindA.GetFilterText());

            item.QueryParams = null;
            editor.Text = "C";
            Ui.Key(editor, Keys.Return);
            // With no base params, the filter holds only the typed condition, and QueryParams
            // stays null.
            Assert.Equal("Code = 'C'", bll.Filters.Last());
            Assert.Equal("Gamma", editor.Tag);
            Assert.Null(item.QueryParams);
            Assert.Equal(new[] { "before", "after", "before", "after" }, events);

            editor.EditValue = "";
            Ui.Leave(editor);
            Assert.Null(editor.EditValue);
            // The empty value gives null without a third query.
            Assert.Equal(2, bll.Filters.Count);
        }
    }
}
