// Stand-in for the third-party text editor control FastColoredTextBox (namespace FastColoredTextBoxNS),
// which no package registry serves here. Own code, written from its callers (ColoredTextBox.cs and
// PrmEditDlg.Designer.cs in 001): a RichTextBox that colours text by regular expression, highlights
// line backgrounds, raises its delayed events, finds text, and loads and saves its file.
// Line numbers and folding are recorded but not drawn.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Text;
using System.Text.RegularExpressions;
using System.Windows.Forms;

namespace FastColoredTextBoxNS
{
	public struct Place
	{
		public int iChar;
		public int iLine;

		public Place(int iChar, int iLine)
		{
			this.iChar = iChar;
			this.iLine = iLine;
		}
	}

	public abstract class Style
	{
	}

	public class TextStyle : Style
	{
		public Brush ForeBrush { get; set; }
		public Brush BackgroundBrush { get; set; }
		public FontStyle FontStyle { get; set; }

		public TextStyle(Brush foreBrush, Brush backgroundBrush, FontStyle fontStyle)
		{
			ForeBrush = foreBrush;
			BackgroundBrush = backgroundBrush;
			FontStyle = fontStyle;
		}
	}

	public class TextChangedEventArgs : EventArgs
	{
		public Range ChangedRange { get; }

		public TextChangedEventArgs(Range changedRange)
		{
			ChangedRange = changedRange;
		}
	}

	/// <summary>One line of the text box; its background brush is painted behind the line's text.</summary>
	public sealed class Line
	{
		readonly FastColoredTextBox mTextBox;
		readonly int mIndex;

		internal Line(FastColoredTextBox textBox, int index)
		{
			mTextBox = textBox;
			mIndex = index;
		}

		public Brush BackgroundBrush
		{
			get { return mTextBox.getLineBrush(mIndex); }
			set { mTextBox.setLineBrush(mIndex, value); }
		}
	}

	/// <summary>A range of text between two places (start inclusive, end exclusive).</summary>
	public class Range
	{
		readonly FastColoredTextBox tb;

		public Place Start { get; set; }
		public Place End { get; set; }

		/// <summary>The first line of the range.</summary>
		public int FromLine => Math.Min(Start.iLine, End.iLine);

		public Range(FastColoredTextBox tb, Place start, Place end)
		{
			this.tb = tb;
			Start = start;
			End = end;
		}

		public Range(FastColoredTextBox tb, int iStartChar, int iStartLine, int iEndChar, int iEndLine)
			: this(tb, new Place(iStartChar, iStartLine), new Place(iEndChar, iEndLine))
		{
		}

		int startIndex => tb.indexOf(Start);
		int endIndex => Math.Max(startIndex, tb.indexOf(End));

		public string Text => tb.Text.Substring(startIndex, endIndex - startIndex);

		public void SetStyle(Style style, Regex regex)
		{
			var textStyle = style as TextStyle;
			if (textStyle == null || regex == null)
				return;
			int offset = startIndex;
			var matches = regex.Matches(Text);
			tb.styleRanges(() =>
			{
				foreach (Match m in matches)
					tb.applyStyle(offset + m.Index, m.Length, textStyle);
			});
		}

		public void SetFoldingMarkers(string startFoldingPattern, string finishFoldingPattern)
		{
			tb.setFoldingMarkers(Start.iLine, End.iLine, startFoldingPattern, finishFoldingPattern);
		}

		public void ClearFoldingMarkers()
		{
			tb.clearFoldingMarkers(Start.iLine, End.iLine);
		}
	}

	public class FastColoredTextBox : RichTextBox, ISupportInitialize
	{
		readonly Timer mDelayedTextChanged = new Timer();
		readonly Timer mDelayedEvents = new Timer();
		readonly Dictionary<int, Brush> mLineBrushes = new Dictionary<int, Brush>();
		readonly Dictionary<int, string> mFoldingMarkers = new Dictionary<int, string>();
		int mUpdating;
		int mZoom = 100;
		int mLastFirstVisibleLine = -1;
		string mFindText;

		public char LeftBracket { get; set; }
		public char RightBracket { get; set; }
		public char LeftBracket2 { get; set; }
		public char RightBracket2 { get; set; }
		public bool ShowLineNumbers { get; set; }
		public bool AllowMacroRecording { get; set; }
		public string CommentPrefix { get; set; }
		public Brush BackBrush { get; set; }
		public Padding Paddings { get; set; }
		/// <summary>File the text was loaded from by OpenBindingFile; null when none.</summary>
		public string BindingFile { get; private set; }

		public int DelayedTextChangedInterval
		{
			get { return mDelayedTextChanged.Interval; }
			set { mDelayedTextChanged.Interval = value; }
		}

		public int DelayedEventsInterval
		{
			get { return mDelayedEvents.Interval; }
			set { mDelayedEvents.Interval = value; }
		}

		public FastColoredTextBox()
		{
			WordWrap = false;
			HideSelection = false;
			DetectUrls = false;
			ScrollBars = RichTextBoxScrollBars.ForcedBoth;
			mDelayedTextChanged.Tick += (s, e) =>
			{
				mDelayedTextChanged.Stop();
				// Formatting made before the box has its window is lost: OnHandleCreated starts the timer again.
				if (IsHandleCreated)
					OnTextChangedDelayed(Range);
			};
			mDelayedEvents.Tick += (s, e) =>
			{
				mDelayedEvents.Stop();
				OnVisibleRangeChangedDelayed();
			};
		}

		public new event EventHandler<TextChangedEventArgs> TextChanged;

		public int LinesCount => Math.Max(1, Lines.Length);

		public Line this[int iLine] => new Line(this, iLine);

		public Range Range => new Range(this, 0, 0, 0, LinesCount);

		public Range VisibleRange
		{
			get
			{
				int first = GetLineFromCharIndex(GetCharIndexFromPosition(new Point(1, 1)));
				int last = GetLineFromCharIndex(GetCharIndexFromPosition(new Point(1, Math.Max(1, ClientSize.Height - 1))));
				return new Range(this, 0, first, 0, Math.Min(LinesCount, last + 1));
			}
		}

		public Range GetRange(Place fromPlace, Place toPlace) => new Range(this, fromPlace, toPlace);

		/// <summary>True while there are edits to undo.</summary>
		public bool UndoEnabled => CanUndo;

		/// <summary>The selected text as a range.</summary>
		public Range Selection => new Range(this, placeOf(SelectionStart), placeOf(SelectionStart + SelectionLength));

		Place placeOf(int index)
		{
			int line = GetLineFromCharIndex(index);
			return new Place(index - GetFirstCharIndexFromLine(line), line);
		}

		public int Zoom
		{
			get { return mZoom; }
			set
			{
				if (value == mZoom || value <= 0)
					return;
				mZoom = value;
				ZoomFactor = value / 100f;
				OnZoomChanged();
			}
		}

		protected virtual void OnZoomChanged()
		{
		}

		public void BeginUpdate()
		{
			mUpdating++;
		}

		public void EndUpdate()
		{
			if (mUpdating > 0)
				mUpdating--;
		}

		public virtual void OnTextChangedDelayed(Range changedRange)
		{
		}

		public virtual void OnVisibleRangeChanged()
		{
			mDelayedEvents.Stop();
			mDelayedEvents.Start();
		}

		public virtual void OnVisibleRangeChangedDelayed()
		{
		}

		protected override void OnTextChanged(EventArgs e)
		{
			base.OnTextChanged(e);
			if (mUpdating > 0)
				return;
			TextChanged?.Invoke(this, new TextChangedEventArgs(Range));
			mDelayedTextChanged.Stop();
			mDelayedTextChanged.Start();
		}

		protected override void OnHandleCreated(EventArgs e)
		{
			base.OnHandleCreated(e);
			mDelayedTextChanged.Stop();
			mDelayedTextChanged.Start();
		}

		protected override void OnVScroll(EventArgs e)
		{
			base.OnVScroll(e);
			checkVisibleRange();
		}

		protected override void OnResize(EventArgs e)
		{
			base.OnResize(e);
			checkVisibleRange();
		}

		void checkVisibleRange()
		{
			// Styling selects text, which scrolls the box; only the user's scrolling of a shown box counts.
			if (mUpdating > 0 || !IsHandleCreated)
				return;
			int first = VisibleRange.Start.iLine;
			if (first == mLastFirstVisibleLine)
				return;
			mLastFirstVisibleLine = first;
			OnVisibleRangeChanged();
		}

		/// <summary>Puts the caret at the start of the line and scrolls it into view.</summary>
		public void Navigate(int iLine)
		{
			Select(indexOf(new Place(0, iLine)), 0);
			ScrollToCaret();
			checkVisibleRange();
		}

		/// <summary>Scrolls back to the first column, keeping the first visible line.</summary>
		public void ScrollLeft()
		{
			Navigate(VisibleRange.Start.iLine);
		}

		/// <summary>Sets all text back to the box's own colours and font; the styles are applied again by SetStyle.</summary>
		public void ClearStylesBuffer()
		{
			styleRanges(() =>
			{
				if (select(0, TextLength))
				{
					SelectionColor = ForeColor;
					SelectionFont = Font;
				}
			});
		}

		/// <summary>Styles the text between start and start + length; called within styleRanges.</summary>
		internal void applyStyle(int start, int length, TextStyle style)
		{
			// Selecting scrolls to the caret a line at a time: a match out of sight is brought to the top,
			// so the matches that follow on that page need no scrolling.
			Point at = GetPositionFromCharIndex(start);
			if (at.Y < 0 || at.Y > ClientSize.Height - 2 * Font.Height)
				showAtTop(start);
			if (!select(start, length))
				return;
			if (style.ForeBrush is SolidBrush fore)
				SelectionColor = fore.Color;
			if (style.BackgroundBrush is SolidBrush back)
				SelectionBackColor = back.Color;
			if (style.FontStyle != Font.Style)
				SelectionFont = new Font(Font, style.FontStyle);
		}

		internal Brush getLineBrush(int iLine) => mLineBrushes.TryGetValue(iLine, out var brush) ? brush : null;

		internal void setLineBrush(int iLine, Brush brush)
		{
			if (brush == null)
				mLineBrushes.Remove(iLine);
			else
				mLineBrushes[iLine] = brush;
			int start = indexOf(new Place(0, iLine));
			int end = indexOf(new Place(0, iLine + 1));
			Color color = (brush as SolidBrush)?.Color ?? BackColor;
			// A translucent highlight is blended with the box's background.
			if (color.A < 255)
				color = Color.FromArgb(
					(color.R * color.A + BackColor.R * (255 - color.A)) / 255,
					(color.G * color.A + BackColor.G * (255 - color.A)) / 255,
					(color.B * color.A + BackColor.B * (255 - color.A)) / 255);
			styleRanges(() =>
			{
				if (select(start, end - start))
					SelectionBackColor = color;
			});
		}

		internal void setFoldingMarkers(int fromLine, int toLine, string startPattern, string finishPattern)
		{
			var lines = Lines;
			for (int i = Math.Max(0, fromLine); i < Math.Min(lines.Length, toLine + 1); i++)
			{
				if (Regex.IsMatch(lines[i], startPattern))
					mFoldingMarkers[i] = startPattern;
				else if (Regex.IsMatch(lines[i], finishPattern))
					mFoldingMarkers[i] = finishPattern;
			}
		}

		internal void clearFoldingMarkers(int fromLine, int toLine)
		{
			for (int i = fromLine; i <= toLine; i++)
				mFoldingMarkers.Remove(i);
		}

		/// <summary>Index in Text of a place; places past the end give the text's length.</summary>
		internal int indexOf(Place place)
		{
			if (place.iLine >= Lines.Length)
				return TextLength;
			int index = GetFirstCharIndexFromLine(Math.Max(0, place.iLine));
			return index < 0 ? TextLength : Math.Min(TextLength, index + place.iChar);
		}

		bool select(int start, int length)
		{
			if (length <= 0)
				return false;
			Select(start, length);
			return true;
		}

		/// <summary>
		/// Runs selection-based formatting changes without raising text or scroll events, then gives back the
		/// user's selection and first visible line (the view is kept over a selection that is out of sight).
		/// </summary>
		internal void styleRanges(Action apply)
		{
			int selStart = SelectionStart, selLength = SelectionLength;
			int top = GetCharIndexFromPosition(new Point(1, 1));
			BeginUpdate();
			try
			{
				apply();
			}
			finally
			{
				showAtTop(top);
				Select(selStart, selLength);
				if (GetLineFromCharIndex(GetCharIndexFromPosition(new Point(1, 1))) != GetLineFromCharIndex(top))
					showAtTop(top);
				EndUpdate();
				Invalidate();
			}
		}

		/// <summary>Scrolls the character to the first visible line: selecting scrolls just far enough to show the caret.</summary>
		void showAtTop(int index)
		{
			Select(TextLength, 0);
			Select(index, 0);
		}

		public void OpenBindingFile(string fileName, Encoding encoding)
		{
			Text = File.ReadAllText(fileName, encoding);
			BindingFile = fileName;
			ClearUndo();
		}

		public void CloseBindingFile()
		{
			BindingFile = null;
		}

		public void SaveToFile(string fileName, Encoding encoding)
		{
			File.WriteAllText(fileName, Text.Replace("\n", Environment.NewLine), encoding);
		}

		/// <summary>Opens a small find box prefilled with the text; Find next searches on from the caret, wrapping once.</summary>
		public void ShowFindDialog(string findText)
		{
			using (var form = new Form { Text = "Find", FormBorderStyle = FormBorderStyle.FixedToolWindow, ClientSize = new Size(300, 36), StartPosition = FormStartPosition.CenterParent })
			{
				var box = new TextBox { Text = findText ?? mFindText, Location = new Point(6, 8), Width = 200 };
				var next = new Button { Text = "Find next", Location = new Point(212, 6), Width = 80 };
				next.Click += (s, e) => findNext(box.Text);
				form.AcceptButton = next;
				form.Controls.Add(box);
				form.Controls.Add(next);
				form.ShowDialog(this);
				mFindText = box.Text;
			}
		}

		/// <summary>Selects the next occurrence of the text after the current selection; false when there is none.</summary>
		bool findNext(string text)
		{
			if (string.IsNullOrEmpty(text))
				return false;
			int index = Text.IndexOf(text, Math.Min(TextLength, SelectionStart + SelectionLength), StringComparison.CurrentCultureIgnoreCase);
			if (index < 0)
				index = Text.IndexOf(text, StringComparison.CurrentCultureIgnoreCase);
			if (index < 0)
				return false;
			Select(index, text.Length);
			ScrollToCaret();
			return true;
		}

		void ISupportInitialize.BeginInit()
		{
		}

		void ISupportInitialize.EndInit()
		{
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				mDelayedTextChanged.Dispose();
				mDelayedEvents.Dispose();
			}
			base.Dispose(disposing);
		}
	}
}
