// Stand-in for DevExpress (DevExpress.XtraEditors.ButtonEdit): a TextBox with a button per entry of
// Properties.Buttons; only the members this project calls.
using System;
using System.ComponentModel;
using System.Windows.Forms;
using DevExpress.XtraEditors.Controls;
using DevExpress.XtraEditors.Repository;

namespace DevExpress.XtraEditors
{
    public class ButtonEdit : TextBox
    {
        object editValue;

        public ButtonEdit() { Properties = new RepositoryItemButtonEdit(); }

        public RepositoryItemButtonEdit Properties { get; private set; }

        public event ButtonPressedEventHandler ButtonClick;
        public event EventHandler EditValueChanged;

        /// <summary>The edited value: what is set here, or the text as the user types it.</summary>
        public object EditValue
        {
            get { return editValue; }
            set
            {
                editValue = value;
                Text = value == null ? "" : value.ToString();
                // Raised on every set, even when the value is unchanged; DevExpress raises
                // EditValueChanged only when the value changes.
                if (EditValueChanged != null) EditValueChanged(this, EventArgs.Empty);
            }
        }

        public void PerformClick(EditorButton button)
        {
            ButtonPressedEventArgs e = new ButtonPressedEventArgs(button);
            if (ButtonClick != null) ButtonClick(this, e);
            Properties.RaiseButtonClick(this, e);
        }

        protected override void OnTextChanged(EventArgs e)
        {
            base.OnTextChanged(e);
            if (Text != (editValue == null ? "" : editValue.ToString()))
                EditValue = Text;
        }

        protected override void OnKeyDown(KeyEventArgs e)
        {
            base.OnKeyDown(e);
            Properties.RaiseKeyDown(this, e);
        }

        protected override void OnValidating(CancelEventArgs e)
        {
            base.OnValidating(e);
            Properties.RaiseValidating(this, e);
        }

        /// <summary>
        /// The buttons are built once, when the control is created, so buttons added to Properties
        /// later never show; DevExpress redraws them.
        /// </summary>
        protected override void OnCreateControl()
        {
            base.OnCreateControl();
            // Labels take no focus, so a click leaves the text field focused.
            foreach (EditorButton button in Properties.Buttons)
            {
                EditorButton clicked = button;
                Label control = new Label
                {
                    Text = button.Kind == ButtonPredefines.Close ? "x" : "...",
                    Dock = DockStyle.Right,
                    Width = 20,
                    BorderStyle = BorderStyle.FixedSingle,
                    TextAlign = System.Drawing.ContentAlignment.MiddleCenter,
                    Cursor = Cursors.Default
                };
                control.Click += delegate { PerformClick(clicked); };
                Controls.Add(control);
            }
        }
    }
}
