using System;
using System.Drawing;
using System.Globalization;
using System.Windows.Forms;

namespace AppBase
{
    /// <summary>
    /// A text box that shows a grey prompt while empty, can take only hex or numeric input, and
    /// parses its text as hex value or number.
    /// </summary>
    public class ExTextBox : TextBox
    {
        private const int WM_PAINT = 0x000F;
        private string promptText = string.Empty;

        /// <summary>
        /// Grey text shown while the box is empty and not focused.
        /// </summary>
        public string PromptText
        {
            get => promptText;
            set
            {
                promptText = value ?? string.Empty;
                Invalidate();
            }
        }

        /// <summary>
        /// Accepts only hex digits (and an "0x" prefix).
        /// </summary>
        public bool AllowOnlyHexFormat { get; set; }

        /// <summary>
        /// Accepts only what makes a decimal number: digits, sign, separators and exponent.
        /// </summary>
        public bool AllowOnlyNumericFormat { get; set; }

        protected override void OnKeyPress(KeyPressEventArgs e)
        {
            if (!char.IsControl(e.KeyChar))
            {
                char c = e.KeyChar;
                if (AllowOnlyHexFormat && !Uri.IsHexDigit(c) && c != 'x' && c != 'X')
                    e.Handled = true;
                else if (AllowOnlyNumericFormat && !char.IsDigit(c) && "+-eE.,".IndexOf(c) < 0
                    && CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator.IndexOf(c) < 0)
                    e.Handled = true;
            }
            base.OnKeyPress(e);
        }

        /// <summary>
        /// The text as hex value, with or without "0x" prefix.
        /// </summary>
        public bool parseToHexValue(out ulong value) => tryParseHex(Text, out value);

        /// <summary>
        /// The text as number: hex with "0x" prefix, else decimal in the current or invariant
        /// culture.
        /// </summary>
        public bool parseToNumeric(out double value) => tryParseNumeric(Text, out value);

        internal static bool tryParseHex(string text, out ulong value)
        {
            text = text?.Trim() ?? string.Empty;
            if (text.StartsWith("0x", StringComparison.OrdinalIgnoreCase))
                text = text.Substring(2);
            return ulong.TryParse(text, NumberStyles.AllowHexSpecifier, CultureInfo.InvariantCulture, out value);
        }

        internal static bool tryParseNumeric(string text, out double value)
        {
            text = text?.Trim() ?? string.Empty;
            if (text.StartsWith("0x", StringComparison.OrdinalIgnoreCase))
            {
                bool ok = tryParseHex(text, out ulong hex);
                value = hex;
                return ok;
            }
            return double.TryParse(text, NumberStyles.Float, CultureInfo.CurrentCulture, out value)
                || double.TryParse(text, NumberStyles.Float, CultureInfo.InvariantCulture, out value);
        }

        protected override void WndProc(ref Message m)
        {
            base.WndProc(ref m);
            if (m.Msg == WM_PAINT && TextLength == 0 && !Focused && promptText.Length > 0)
                using (var g = CreateGraphics())
                    TextRenderer.DrawText(g, promptText, Font, ClientRectangle, SystemColors.GrayText, BackColor,
                        TextFormatFlags.Left | TextFormatFlags.VerticalCenter | TextFormatFlags.EndEllipsis);
        }

        protected override void OnTextChanged(EventArgs e)
        {
            base.OnTextChanged(e);
            if (TextLength == 0)
                Invalidate();
        }
    }
}
