/*
 * Builds the lookup dialog around whichever grid control a subclass hands to the protected
 * constructor, with the toolbar above and OK and Cancel below.
 */
using System.Data;
using System.Windows.Forms;

namespace RallaTor.Controls
{
    /// <summary>
    /// Lookup dialog: the toolbar loads dataView, the grid shows it, and the row picked there is
    /// BindingContext[dataView].Current when OK closes the dialog.
    /// </summary>
    public class dlgAdvancedList : Form
    {
        public DataView dataView;
        public LLToolbar llToolbar = new LLToolbar();
        public DataGridView Grid;

        /// <summary>
        /// The default grid is read-only, selects one whole row at a time and has no empty new-row
        /// line.
        /// </summary>
        public dlgAdvancedList()
            : this(new DataGridView
            {
                ReadOnly = true,
                AllowUserToAddRows = false,
                MultiSelect = false,
                SelectionMode = DataGridViewSelectionMode.FullRowSelect
            })
        {
        }

        protected dlgAdvancedList(Control grid)
        {
            // A subclass that passes another control, such as a TreeList, leaves this Grid null.
            Grid = grid as DataGridView;
            Button ok = new Button { Text = "OK", DialogResult = DialogResult.OK, Dock = DockStyle.Right };
            Button cancel = new Button { Text = "Cancel", DialogResult = DialogResult.Cancel, Dock = DockStyle.Right };
            Panel buttons = new Panel { Dock = DockStyle.Bottom, Height = 28 };
            buttons.Controls.AddRange(new Control[] { ok, cancel });
            grid.Dock = DockStyle.Fill;
            // Docking runs from the last control added back to the first: the toolbar and the
            // buttons take their edges first, and the Fill grid added first gets the space left
            // over.
            Controls.AddRange(new Control[] { grid, llToolbar, buttons });
            AcceptButton = ok;
            CancelButton = cancel;
            StartPosition = FormStartPosition.CenterParent;
            Size = new System.Drawing.Size(480, 360);
        }
    }
}
