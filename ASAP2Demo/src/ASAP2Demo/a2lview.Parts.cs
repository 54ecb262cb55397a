/*
 * A text page's editor is its first child control, cast to ColoredTextBox.
 */
namespace ASAP2Demo
{
    internal sealed partial class A2LView
    {
        private sealed partial class ColoredTextPage
        {
            public ColoredTextBox GetTextBox()
            {
                return (ColoredTextBox)Controls[0];
            }
        }
    }
}
