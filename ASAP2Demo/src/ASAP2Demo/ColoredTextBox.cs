/*
 * A FastColoredTextBox for A2L text that colors keywords, strings and comments with regular
 * expressions, shades a chosen block of lines, and keeps zoom and line numbers in step with the
 * application settings. Coloring runs on the delayed visible-range and text-changed events. It
 * only covers the visible lines plus 2000 lines on each side, so large files stay responsive. The
 * highlighted block is stored in two line indexes, where a start of -1 means nothing is
 * highlighted, and the first coloring pass reapplies it. The control subscribes to Settings
 * changes in its constructor and unsubscribes in Dispose.
 */
using FastColoredTextBoxNS;
using ASAP2Demo.Properties;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Text;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using bravelia.ASAP2;
using System.Linq;
using bravelia.Helpers;

namespace ASAP2Demo
{
	internal sealed class ColoredTextBox : FastColoredTextBox
	{
		private static readonly TextStyle mSelectedKeyword = new TextStyle(Brushes.Brown, null, FontStyle.Regular);
		private static readonly TextStyle mSelectedExtraKeyword = new TextStyle(Brushes.Blue, null, FontStyle.Regular);
		/// <summary>
		/// Used for the "/begin KEYWORD" part; the blue style is used for "/end KEYWORD".
		/// </summary>
		private static readonly TextStyle mExtraSelectedKeyword = new TextStyle(Brushes.Magenta, null, FontStyle.Regular);
		private static readonly TextStyle mString_STD = new TextStyle(Brushes.Green, null, FontStyle.Regular);
		private static readonly TextStyle mType_IE_USER_STD = new TextStyle(Brushes.Red, null, FontStyle.Regular);
		/// <summary>
		/// Blue with alpha 20, so the highlight tints lines without hiding the text.
		/// </summary>
		private static Brush mHighlightBrush = new SolidBrush(Color.FromArgb(20, Color.Blue));

		/// <summary>
		/// The highlighted block runs from start to end inclusive; a start of -1 means no block.
		/// </summary>
		private int mSelectedLineStart;
		private int mSelectedLineEnd;
		/// <summary>
		/// Set by the first coloring pass. Until then, zoom changes are not written back to the
		/// settings.
		/// </summary>
		private bool isUserColored;

		private static readonly Regex mKeywordRegexSel = new Regex(@"/begin\s+(?:\w+)\s+"".*?""");
		private static readonly Regex mExtraKeywordRegentSel = new Regex(@"/begin\s+(?:\w+)",
			RegexOptions.IgnoreCase);
		private static readonly Regex mSTRING_STD_Regex = new Regex("\".*?\"");
		private static readonly Regex mCommentSelRegex = new Regex(@"/\*.*?\*/",
			RegexOptions.Singleline);
		private static readonly Regex mCommentSelRegex2 = new Regex(@"/\*.*?\*/" + "|" + @".+?\*/",
			RegexOptions.Singleline | RegexOptions.RightToLeft);
		private static readonly Regex mExtraSelRegex = new Regex(@"/end\s+(?:\w+)");
		/// <summary>
		/// Built in the static constructor from fixed keywords and the A2LType names.
		/// </summary>
		private static readonly Regex mType_IE_USER_STD_Regex;

		public ColoredTextBox()
		{
			this.mSelectedLineStart = -1;
			this.RightBracket = ')';
			this.LeftBracket = '(';
			this.RightBracket2 = '}';
			this.LeftBracket2 = '{';
			this.ShowLineNumbers = Settings.Default.ViewA2LLineNumbers;
			Settings.Default.PropertyChanged += settingChanged;
			// Both delayed events fire 200 ms after the last change; this is when coloring runs.
			this.DelayedEventsInterval = this.DelayedTextChangedInterval = 200;
		}

		protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
		{
			// Ctrl+F3 opens the find dialog filled with the selection. Returning true stops the
			// base class from handling the key as well.
			if (keyData == (Keys.F3 | Keys.Control))
			{
				this.ShowFindDialogForSelection();
				return true;
			}
			return base.ProcessCmdKey(ref msg, keyData);
		}

		public void ShowFindDialogForSelection()
		{
			string selectedText = this.SelectedText;
			this.ShowFindDialog(selectedText);
		}

		private void settingChanged(object sender, PropertyChangedEventArgs e)
		{
			string propertyName = e.PropertyName;
			// An EditorMode change refreshes the line-number display, and a ViewLineNumbers change
			// reapplies the saved zoom. All other properties are ignored.
			if (!(propertyName == General.EditorMode))
			{
				if (!(propertyName == General.ViewLineNumbers))
				{
					return;
				}
			}
			else
			{
				this.ShowLineNumbers = Settings.Default.ViewA2LLineNumbers;
				return;
			}
			if (this.Zoom != Settings.Default.ViewA2LZoom)
			{
				this.Zoom = Settings.Default.ViewA2LZoom;
			}
		}

		protected override void OnZoomChanged()
		{
			base.OnZoomChanged();
			// Saves a user zoom only after coloring has started, so the zoom value during
			// construction never overwrites the stored setting.
			if (this.isUserColored && (this.Zoom != Settings.Default.ViewA2LZoom))
			{
					Settings.Default.ViewA2LZoom = this.Zoom;
			}
		}

		public void ClearHighlight()
		{
			try
			{
				base.BeginUpdate();
				// Errors while clearing are swallowed, and the start is reset to -1 in any case.
				if (this.mSelectedLineStart > -1)
				{
					for (int i = this.mSelectedLineStart; i <= this.mSelectedLineEnd; i++)
					{
						this[i].BackgroundBrush = null;
					}
					this.Invalidate(false);
				}
			}
			catch
			{ }
			finally
			{
				base.EndUpdate();
			}
			this.mSelectedLineStart = -1;
		}

		public void HighlightRange(int startL, int endL)
		{
			// A negative bound is treated as "no block" and leaves the current highlight
			// unchanged.
			if ((startL < 0) || (endL < 0))
			{
				return;
			}

			try
			{
				base.BeginUpdate();
				base.ScrollLeft();
				base.Navigate(startL);
				// Clears the old block before the new bounds are stored; clearing uses the old
				// bounds.
				this.ClearHighlight();

				this.mSelectedLineStart = startL;
				this.mSelectedLineEnd = endL;

				int vl = Math.Max(0, this.VisibleRange.Start.iLine - 2000);
				int vu = Math.Min(this.LinesCount - 1, this.VisibleRange.End.iLine + 2000);
				for (int l = Math.Max(this.mSelectedLineStart, vl); l <= Math.Min(vu, this.mSelectedLineEnd); l++)
				{
					this[l].BackgroundBrush = mHighlightBrush;
				}
			}
			catch
			{ }
			finally
			{
				base.EndUpdate();
			}
		}

		public override void OnVisibleRangeChangedDelayed()
		{
			base.OnVisibleRangeChangedDelayed();
			this.userColoring();
		}

		public override void OnTextChangedDelayed(Range changedRange)
		{
			base.OnTextChangedDelayed(changedRange);
			this.userColoring();
		}

		private void userColoring()
		{
			// Only the first pass reapplies the saved highlight, because it was set before
			// coloring existed.
			bool redraw = !this.isUserColored;
			this.isUserColored = true;
			try
			{
				int vl = Math.Max(0, this.VisibleRange.Start.iLine - 2000);
				int vu = Math.Min(this.LinesCount - 1, this.VisibleRange.End.iLine + 2000);
				Range range = new Range(this, 0, vl, 0, vu);

				// Removes the styles registered earlier, so repeated passes do not pile up styles.
				this.ClearStylesBuffer();
				range.SetStyle(mString_STD, mSTRING_STD_Regex);
				range.SetStyle(mString_STD, mCommentSelRegex);
				range.SetStyle(mString_STD, mCommentSelRegex2);
				range.SetStyle(mSelectedKeyword, mKeywordRegexSel);
				range.SetStyle(mExtraSelectedKeyword, mExtraKeywordRegentSel);
				range.SetStyle(mSelectedExtraKeyword, mExtraSelRegex);
				range.SetStyle(mType_IE_USER_STD, mType_IE_USER_STD_Regex);
				range.ClearFoldingMarkers();
				// Folding between /begin and /end is only offered while line numbers are enabled
				// in the settings.
				if (Settings.Default.ViewA2LLineNumbers)
				{
					range.SetFoldingMarkers("/begin", "/end");
				}

				if (this.Zoom != Settings.Default.ViewA2LZoom)
				{
					this.Zoom = Settings.Default.ViewA2LZoom;
				}

				// reopen selection
				if (redraw && (this.mSelectedLineStart > -1))
				{
					this.HighlightRange(this.mSelectedLineStart, this.mSelectedLineEnd);
				}
			}
			finally
			{
				this.EndUpdate();
			}
		}

		internal void OpenFile(string file, Encoding defaultEncoding)
		{
			// Releases the previous file binding and text before binding the new file.
			this.disconnectFile();

			base.OpenBindingFile(file, defaultEncoding);
		}

		private void disconnectFile()
		{
			base.CloseBindingFile();
			this.ResetText();
		}

		protected override void Dispose(bool disposing)
		{
			// Unsubscribes first, so the settings object no longer calls into a disposed control.
			Settings.Default.PropertyChanged -= settingChanged;

			this.disconnectFile();
			base.Dispose(disposing);
		}

		static ColoredTextBox()
		{
			StringBuilder sb = new StringBuilder(@"(SHORT_IDENTIFIER|REF_MEASUREMENT|REF_CHARACTERISTIC|COMPARISON_QUANTITY|"
				+ @"BYTE_ORDER|LEFT_SHIFT|REF_MEMORY_SEGMENT|LOWER_LIMIT|UPPER_LIMIT|MEMORY_SEGMENT|BIT_INDEX|LONG_IDENTIFIER|"
				+ @"NO_OF_INTERFACES|OUT_MEASUREMENT|");
			List<string> types = Enum.GetNames(typeof(A2LType)).ToList();
			// Longer names come first, because a regex alternation takes the first alternative
			// that matches. A name that is a prefix of another would otherwise match only part of
			// the longer word.
			types.Sort((s1, s2) => { return s2.Length.CompareTo(s1.Length); });
			sb.Append(types.Aggregate((x, n) => x + "|" + n));
			sb.Append(@")");
			mType_IE_USER_STD_Regex = new Regex(sb.ToString());
		}
	}
}
