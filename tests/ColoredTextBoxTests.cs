using System.Drawing;
using System.IO;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using ASAP2Demo;
using FastColoredTextBoxNS;
using Xunit;

namespace Tests
{
    public class ColoredTextBoxTests
    {
        /// <summary>
        /// The A2L text tab's editor: the file's text is shown, /begin and /end keywords and strings
        /// are coloured, and a node's line range is found, highlighted and its text read back.
        /// </summary>
        [Fact]
        public void A2LTextIsColouredAndANodeRangeHighlighted()
        {
            string file = Path.GetTempFileName();
            File.WriteAllText(file, "/begin PROJECT P \"project\"\n  /begin MODULE M \"module\"\n  /end MODULE\n/end PROJECT\n");
            Color begin = Color.Empty, end = Color.Empty, str = Color.Empty;
            string rangeText = null;
            bool highlighted = false;
            var thread = new Thread(() =>
            {
                using (var form = new Form())
                {
                    var box = new ColoredTextBox { Dock = DockStyle.Fill };
                    form.Controls.Add(box);
                    form.Show();
                    box.OpenFile(file, Encoding.UTF8);
                    box.OnTextChangedDelayed(box.Range);
                    Color colorAt(string text)
                    {
                        box.Select(box.Text.IndexOf(text), 1);
                        return box.SelectionColor;
                    }
                    begin = colorAt("/begin MODULE");
                    end = colorAt("/end MODULE");
                    str = colorAt("\"module\"");
                    box.HighlightRange(1, 2);
                    highlighted = box[1].BackgroundBrush != null && box[2].BackgroundBrush != null && box[3].BackgroundBrush == null;
                    rangeText = box.GetRange(new Place(0, 1), new Place(0, 3)).Text;
                }
            });
            thread.SetApartmentState(ApartmentState.STA);
            thread.Start();
            thread.Join();
            File.Delete(file);

            Assert.Equal(Color.Magenta.ToArgb(), begin.ToArgb());
            Assert.Equal(Color.Blue.ToArgb(), end.ToArgb());
            Assert.Equal(Color.Green.ToArgb(), str.ToArgb());
            Assert.True(highlighted);
            Assert.Equal("  /begin MODULE M \"module\"\n  /end MODULE\n", rangeText);
        }
    }
}
