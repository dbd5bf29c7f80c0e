/*
 * Tests LLAdvancedList hosted on a form, over an in-memory BLL of codes. Each test records the
 * rows that AfterGetRow passes on, then checks the filters the BLL received, EditValue, and a Tag
 * that holds the whole DataRow.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Windows.Forms;
using RallaTor.Model;
using Xunit;

namespace RallaTor.Controls.Tests
{
    public class LLAdvancedListTests : HostedEditorTest
    {
        /// <summary>
        /// xUnit builds a new instance for each Fact, so the BLL, the editor and the found list
        /// start fresh in every test.
        /// </summary>
        MemoryBll bll = Ui.Codes();
        LLAdvancedList editor = new LLAdvancedList();
        List<DataRow> found = new List<DataRow>();

        public LLAdvancedListTests()
        {
            editor.BllInstance = bll;
            editor.ConnectionName = "main";
            editor.AfterGetRow += (sender, e) => found.Add(e.Row);
            form = Ui.Host(editor, bll, "Code", null);
        }

        [Fact]
        public void ButtonOpensTheListAndOkTakesThePickedRow()
        {
            editor.QueryParams = new QueryParams();
            editor.QueryParams.AddRecursiveConditionParam(QueryParams.PredefinedTags.AllToolbarsTag, "AND", "Kind", "=", "'A'");
            Ui.Answer(dlg => Ui.PickRow(dlg, 1));
            editor.PerformClick(editor.Properties.Buttons[0]);

            Assert.Equal("main", bll.ConnectionName);
            // The first condition's AND is dropped by GetFilterText, which leaves exactly "Kind =
            // 'A'".
            Assert.Equal("Kind = 'A'", bll.Filters.Single());
            Assert.Equal("Beta", ((DataRow)editor.Tag)["Name"]);
            Assert.Equal("B", editor.EditValue);
            Assert.Same(editor.Tag, found.Single());
        }

        [Fact]
        public void CancelPutsBackEditValueAndTag()
        {
            // F4 opens the list just as the button does. After Cancel, one query has run and
            // AfterGetRow has not been raised.
            Ui.CancelRestores(editor, () => Ui.Key(editor, Keys.F4));
            Assert.Single(bll.Filters);
            Assert.Empty(found);
        }

        [Fact]
        public void EnterLooksUpTheTypedValueAndGivesBackTheCallersQueryParams()
        {
            QueryParams callers = new QueryParams();
            editor.QueryParams = callers;
            editor.Text = "O'Neil";
            Ui.Key(editor, Keys.Return);

            // The typed quote is doubled inside the literal, so O'Neil becomes 'O''Neil'.
            Assert.Equal("Code = 'O''Neil'", bll.Filters.Single());
            Assert.Equal("Quoted", ((DataRow)editor.Tag)["Name"]);
            Assert.Same(editor.Tag, found.Single());
            // The lookup's own condition never replaces the caller's object.
            Assert.Same(callers, editor.QueryParams);
        }

        [Fact]
        public void BeforeGetRowCanSupplyTheQuery()
        {
            editor.BeforeGetRow += (value, e) =>
            {
                // BeforeGetRow gets the quoted value as sender. Setting QPResult replaces the
                // query, so the filter holds only the Name condition and no Code condition.
                Assert.Equal("'x'", value);
                editor.QPResult = new QueryParams();
                editor.QPResult.AddRecursiveConditionParam(QueryParams.PredefinedTags.AllToolbarsTag, "AND", "Name", "=", "'Gamma'");
            };
            editor.Text = "x";
            editor.GetRow();

            Assert.Equal("Name = 'Gamma'", bll.Filters.Single());
            Assert.Equal("C", ((DataRow)editor.Tag)["Code"]);
        }

        [Fact]
        public void AnEmptyFieldGivesNullWithNoLookupAndAnUnmatchedOneNoRow()
        {
            // An empty value turns into null on leaving the field, and Enter on an empty field
            // runs no query at all.
            editor.EditValue = "";
            Ui.Leave(editor);
            Assert.Null(editor.EditValue);
            Ui.Key(editor, Keys.Return);
            Assert.Empty(bll.Filters);

            editor.Text = "Z";
            Ui.Leave(editor);
            Assert.Equal("Code = 'Z'", bll.Filters.Single());
            // A value that matches nothing still runs the query; AfterGetRow then gets a null row.
            Assert.Null(found.Single());
        }
    }
}
