/*
 * Runs the ColoredTextBox editor on a real form to check its A2L colouring, its line highlighting
 * and how it reads back a range of text. Each test writes a temporary A2L file and opens it in the
 * box inside UiThread.run. It copies the colours or text into locals declared outside the lambda,
 * deletes the file, and asserts only after the run returns. A colour is read by selecting one
 * character and taking SelectionColor.
 */
using System;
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
            UiThread.run(() =>
            {
                using (var form = new Form())
                {
                    var box = new ColoredTextBox { Dock = DockStyle.Fill };
                    form.Controls.Add(box);
                    form.Show();
                    box.OpenFile(file, Encoding.UTF8);
                    // This is called directly so the colouring is applied before the colours below
                    // are read, rather than waiting for the editor's delay.
                    box.OnTextChangedDelayed(box.Range);
                    // Selects the first character of the first occurrence of text and reads its
                    // colour. The full search strings matter, since "/begin" alone would first
                    // match the PROJECT line.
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
            File.Delete(file);

            // ToArgb values are compared because Color equality also compares whether a colour is
            // a named one, which a colour read back from the editor need not be.
            Assert.Equal(Color.Magenta.ToArgb(), begin.ToArgb());
            Assert.Equal(Color.Blue.ToArgb(), end.ToArgb());
            Assert.Equal(Color.Green.ToArgb(), str.ToArgb());
            Assert.True(highlighted);
            Assert.Equal("  /begin MODULE M \"module\"\n  /end MODULE\n", rangeText);
        }

        /// <summary>
        /// The text tab's editor, loaded before it is shown as the A2L view does, colours a file taller
        /// than itself once and then stays idle: a colour set afterwards by hand is not coloured over.
        /// </summary>
        [Fact]
        public void A2LTextIsColouredOnceAndThenLeftIdle()
        {
            string file = Path.GetTempFileName();
            var text = new StringBuilder("/begin PROJECT P \"project\"\n");
            // Sixty measurement lines in a form 150 pixels high make the text taller than the
            // view, so the last /begin lies outside the visible part.
            for (int i = 0; i < 60; i++)
                text.Append($"  /begin MEASUREMENT m{i} \"value\" UBYTE NO_COMPU_METHOD 0 0 0 255 /end MEASUREMENT\n");
            File.WriteAllText(file, text.Append("/end PROJECT\n").ToString());
            Color last = Color.Empty, marked = Color.Empty;
            UiThread.run(() =>
            {
                using (var form = new Form { ClientSize = new Size(400, 150) })
                {
                    var box = new ColoredTextBox { Dock = DockStyle.Fill };
                    // The file is loaded before the box is added to the form and shown, the same
                    // order the A2L view uses.
                    box.OpenFile(file, Encoding.UTF8);
                    form.Controls.Add(box);
                    form.Show();
                    // Runs the message loop for ms milliseconds, sleeping 10 ms between rounds, so
                    // timer-driven work in the editor gets a chance to run.
                    void pump(int ms)
                    {
                        for (var until = DateTime.Now.AddMilliseconds(ms); DateTime.Now < until; Thread.Sleep(10))
                            Application.DoEvents();
                    }
                    Color colorAt(int index)
                    {
                        box.Select(index, 1);
                        return box.SelectionColor;
                    }
                    // Three seconds let the colouring finish before the first six characters, the
                    // leading "/begin", are set to orange by hand.
                    pump(3000);
                    box.BeginUpdate();
                    box.Select(0, 6);
                    box.SelectionColor = Color.Orange;
                    box.EndUpdate();
                    // A further 1.5 seconds of idle time. If the editor coloured the text again,
                    // the orange at index 0 would turn back to magenta.
                    pump(1500);
                    box.BeginUpdate();
                    // The last /begin is off screen, so magenta there shows that the whole file
                    // was coloured, not only the visible lines.
                    last = colorAt(box.Text.LastIndexOf("/begin"));
                    marked = colorAt(0);
                    box.EndUpdate();
                }
            });
            File.Delete(file);

            Assert.Equal(Color.Magenta.ToArgb(), last.ToArgb());
            Assert.Equal(Color.Orange.ToArgb(), marked.ToArgb());
        }
    }
}
