using System.Drawing;

namespace ASAP2Demo.ODX
{
    sealed partial class DocOnline
    {
        sealed partial class IdentifierRow
        {
            /// <summary>
            /// Checked rows are read cyclically (toggleCheckeds registers them with the client).
            /// </summary>
            public void SetChecked(bool value)
            {
                isChecked = value;
            }

            /// <summary>
            /// The text of getText in the window colours; no images.
            /// </summary>
            public void getCellPaintData(int column, out string text, out Image image, out Color foreColor, out Color backColor)
            {
                text = string.Empty;
                getText(column, ref text);
                image = null;
                foreColor = SystemColors.WindowText;
                backColor = Color.Empty;
            }
        }
    }
}
