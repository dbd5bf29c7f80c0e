// Stand-in for DevExpress (DevExpress.XtraEditors.Repository): only the members this project calls.
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;
using DevExpress.XtraEditors.Controls;

namespace DevExpress.XtraEditors.Repository
{
    /// <summary>
    /// The buttons and event handlers of a ButtonEdit. Assign hosts another item on that editor, which
    /// then raises the item's handlers with itself as sender.
    /// </summary>
    public class RepositoryItemButtonEdit : Component, ISupportInitialize
    {
        public RepositoryItemButtonEdit() { Buttons = new List<EditorButton>(); }

        public List<EditorButton> Buttons { get; private set; }
        public string Name { get; set; }

        public event ButtonPressedEventHandler ButtonClick;
        public event KeyEventHandler KeyDown;
        public event CancelEventHandler Validating;

        public void BeginInit() { }
        public void EndInit() { }

        public void Assign(RepositoryItemButtonEdit item)
        {
            Buttons.Clear();
            Buttons.AddRange(item.Buttons);
            ButtonClick = item.ButtonClick;
            KeyDown = item.KeyDown;
            Validating = item.Validating;
        }

        internal void RaiseButtonClick(object editor, ButtonPressedEventArgs e) { if (ButtonClick != null) ButtonClick(editor, e); }
        internal void RaiseKeyDown(object editor, KeyEventArgs e) { if (KeyDown != null) KeyDown(editor, e); }
        internal void RaiseValidating(object editor, CancelEventArgs e) { if (Validating != null) Validating(editor, e); }
    }
}
