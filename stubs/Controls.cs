// Stand-in for DevExpress (DevExpress.XtraEditors.Controls): only the members this project calls.
using System;

namespace DevExpress.XtraEditors.Controls
{
    /// <summary>
    /// Only two kinds here; DevExpress has many more, such as Down.
    /// </summary>
    public enum ButtonPredefines { Ellipsis, Close }

    public class EditorButton
    {
        public EditorButton() : this(ButtonPredefines.Ellipsis) { }
        public EditorButton(ButtonPredefines kind) { Kind = kind; }
        public ButtonPredefines Kind { get; set; }
    }

    public delegate void ButtonPressedEventHandler(object sender, ButtonPressedEventArgs e);

    public class ButtonPressedEventArgs : EventArgs
    {
        public ButtonPressedEventArgs(EditorButton button) { Button = button; }
        public EditorButton Button { get; private set; }
    }
}
