using DevExpress.XtraTreeList;

namespace RallaTor.Controls
{
    /// <summary>
    /// The lookup dialog with a TreeList in place of the grid.
    /// </summary>
    public class dlgAdvancedTreeList : dlgAdvancedList
    {
        public new TreeList Grid;

        public dlgAdvancedTreeList() : this(new TreeList())
        {
        }

        dlgAdvancedTreeList(TreeList grid) : base(grid)
        {
            Grid = grid;
        }
    }
}
