// Stand-in for the controls of the streaming host's control library: thin WinForms subclasses
// with the members that the add-in uses. The host itself is not on these machines.
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace XSplit.ControlLibrary
{
    public class NumericUpDownEx : NumericUpDown
    {
        public class BeforeUpdateEditTextEventArgs : EventArgs
        {
            public BeforeUpdateEditTextEventArgs(decimal value)
            {
                Value = value;
            }

            public decimal Value { get; private set; }

            public string NewText { get; set; }
        }

        public delegate void BeforeUpdateEditTextHandler(object sender, BeforeUpdateEditTextEventArgs e);

        public event BeforeUpdateEditTextHandler BeforeUpdateEditText;

        protected override void UpdateEditText()
        {
            var handler = BeforeUpdateEditText;
            if (handler != null)
            {
                var e = new BeforeUpdateEditTextEventArgs(Value);
                handler(this, e);
                if (e.NewText != null)
                {
                    Text = e.NewText;
                    return;
                }
            }

            base.UpdateEditText();
        }
    }

    public class NumericUpDownEx2 : NumericUpDownEx
    {
        /// <summary>The lowest value that the box steps or is typed down to; Minimum stays the floor for code.</summary>
        public decimal Minimum2 { get; set; }

        /// <summary>True while the box steps its own value (arrow buttons, keys or wheel).</summary>
        [Browsable(false)]
        public bool AutoInput { get; private set; }

        public override void UpButton()
        {
            AutoInput = true;
            try
            {
                Value = Math.Min(Maximum, Math.Max(Value + Increment, Minimum2));
            }
            finally
            {
                AutoInput = false;
            }
        }

        public override void DownButton()
        {
            AutoInput = true;
            try
            {
                if (Value > Minimum2)
                {
                    Value = Math.Max(Minimum, Math.Max(Minimum2, Value - Increment));
                }
            }
            finally
            {
                AutoInput = false;
            }
        }

        protected override void ValidateEditText()
        {
            decimal typed;
            if (decimal.TryParse(Text, out typed) && typed < Minimum2)
            {
                Text = Minimum2.ToString();
            }

            base.ValidateEditText();
        }
    }

    public class ComboBoxEx2 : ComboBox
    {
        private bool _beforeDropdownRaised;

        public delegate void BeforeDropdownEventHandler(object sender, CancelEventArgs e);

        /// <summary>Raised before the list opens; Cancel keeps it closed.</summary>
        public event BeforeDropdownEventHandler BeforeDropdown;

        [Browsable(false)]
        public bool IsDroppedDown { get; set; }

        protected override void OnMouseDown(MouseEventArgs e)
        {
            // The list opens from the mouse press, so the event is raised before it.
            if (!DroppedDown)
            {
                _beforeDropdownRaised = true;
                if (RaiseBeforeDropdown())
                {
                    return;
                }
            }

            base.OnMouseDown(e);
        }

        protected override void OnDropDown(EventArgs e)
        {
            if (!_beforeDropdownRaised && RaiseBeforeDropdown())
            {
                DroppedDown = false;
                return;
            }

            _beforeDropdownRaised = false;
            base.OnDropDown(e);
        }

        /// <summary>Returns true when a handler cancelled the opening.</summary>
        private bool RaiseBeforeDropdown()
        {
            var cancel = new CancelEventArgs();
            var handler = BeforeDropdown;
            if (handler != null)
            {
                handler(this, cancel);
            }

            return cancel.Cancel;
        }
    }

    /// <summary>A text box drawn without its own border, for the dark dialogs.</summary>
    public class BorderlessTextField : TextBox
    {
        public BorderlessTextField()
        {
            BorderStyle = BorderStyle.None;
        }
    }

    public class FlowLayoutPanelEx : FlowLayoutPanel
    {
    }

    /// <summary>Shows the wait cursor until disposed.</summary>
    public sealed class WaitCursor : IDisposable
    {
        private readonly Cursor _previous;

        public WaitCursor()
        {
            _previous = Cursor.Current;
            Cursor.Current = Cursors.WaitCursor;
        }

        public void Dispose()
        {
            Cursor.Current = _previous;
        }
    }

    public static class Utils
    {
        /// <summary>Processes pending window messages; returns true when the application is closing.</summary>
        public static bool DoEvents()
        {
            Application.DoEvents();
            return false;
        }
    }
}
