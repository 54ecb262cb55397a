using System.ComponentModel;
using System.Windows.Forms;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using System.Text;
using System.Drawing;
using bravelia.Diagnose.PRM;
using FastColoredTextBoxNS;

namespace ASAP2Demo
{
    sealed class PrmEditDlg : AppBase.DialogForm
    {
        readonly string mFileName;
        IContainer components;
        ColoredTextBox tbEditor;

        PrmEditDlg()
            : base(AppBase.DialogForm.ButtonsType.OKCancel | AppBase.DialogForm.ButtonsType.Apply)
        {
            InitializeComponent();
            tbEditor.Font = AppBase.Extensions.getMonospcedFont(8f);
            getButton(AppBase.DialogForm.ButtonsType.Apply).Text = "&Save";
        }

        internal PrmEditDlg(string fileName, List<string> bindingOptions)
            : this()
        {
            mFileName = fileName;
            if (bindingOptions.Count > 0)
            {
                var options = bindingOptions.ToList();
                options.Sort((f, s) => s.Length.CompareTo(f.Length));
                tbEditor.userPattern = new Regex(options.Aggregate((a, c) => @"\b" + a + @"\b|\b" + c + @"\b"));
            }
            else
            {
                tbEditor.userPattern = null;
            }
            Text = "Edit PRM file '" + fileName + "'";
            tbEditor.OpenBindingFile(fileName, Encoding.Default);
            tbEditor.TextChanged += onEditorTextChanged;
        }

        void onEditorTextChanged(object sender, TextChangedEventArgs e)
        {
            getButton(AppBase.DialogForm.ButtonsType.Apply).Enabled = true;
        }

        void onButtonClicked(object sender, EventArgs e)
        {
            if ((AppBase.DialogForm.ButtonsType)((Button)sender).Tag != AppBase.DialogForm.ButtonsType.Apply)
                return;

            if (DialogResult.Yes != MessageBox.Show(this, "Save the changes to the file?", Text
                , MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button2))
                return;

            try
            {
                tbEditor.SaveToFile(mFileName, Encoding.Default);
            }
            catch (Exception ex)
            {
                MessageBox.Show(this, string.Format(AppBase.Properties.Resources.strFailedToSaveFile, mFileName, ex.Message), Text
                    , MessageBoxButtons.OK, MessageBoxIcon.Question);
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        void InitializeComponent()
        {
            this.components = new Container();
            this.tbEditor = new ColoredTextBox();
            TableLayoutPanel tableLayoutPanel = new TableLayoutPanel();
            tableLayoutPanel.SuspendLayout();
            ((ISupportInitialize)(this.tbEditor)).BeginInit();
            this.SuspendLayout();
            // 
            // tableLayoutPanel
            // 
            tableLayoutPanel.ColumnCount = 1;
            tableLayoutPanel.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100F));
            tableLayoutPanel.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 20F));
            tableLayoutPanel.Controls.Add(this.tbEditor, 0, 0);
            tableLayoutPanel.Dock = DockStyle.Fill;
            tableLayoutPanel.Location = new Point(0, 0);
            tableLayoutPanel.Name = "tableLayoutPanel";
            tableLayoutPanel.Padding = new Padding(10);
            tableLayoutPanel.RowCount = 1;
            tableLayoutPanel.RowStyles.Add(new RowStyle(SizeType.Percent, 100F));
            tableLayoutPanel.RowStyles.Add(new RowStyle(SizeType.Absolute, 20F));
            tableLayoutPanel.Size = new Size(557, 359);
            tableLayoutPanel.TabIndex = 0;
            // 
            // tbEditor
            // 
            this.tbEditor.BackBrush = null;
            this.tbEditor.DelayedEventsInterval = 200;
            this.tbEditor.DelayedTextChangedInterval = 200;
            this.tbEditor.Dock = DockStyle.Fill;
            this.tbEditor.Location = new Point(13, 13);
            this.tbEditor.Name = "tbEditor";
            this.tbEditor.Paddings = new Padding(0);
            this.tbEditor.Size = new Size(531, 333);
            this.tbEditor.TabIndex = 0;
            // 
            // PrmEditDlg
            // 
            this.AutoScaleDimensions = new SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.ClientSize = new Size(557, 402);
            this.Controls.Add(tableLayoutPanel);
            this.DisabledButtons = true;
            this.MaximizeBox = true;
            this.Name = "PrmEditDlg";
            this.ShowHeader = false;
            this.ButtonClicked += new EventHandler(this.onButtonClicked);
            this.Controls.SetChildIndex(tableLayoutPanel, 0);
            tableLayoutPanel.ResumeLayout(false);
            ((ISupportInitialize)(this.tbEditor)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        sealed class ColoredTextBox : FastColoredTextBox
        {
            static readonly Regex floatRegex, hexRegex, strRegex, identifierRegex;

            static readonly TextStyle IDENT_STYLE, NUMBER_STYLE, HEXNUMBER_STYLE, STRING_STYLE, BINDING_IDENT_STYLE;

            internal Regex userPattern;

            static ColoredTextBox()
            {
                floatRegex      = new Regex(@"((\d+)|(\d*\.\d+))");
                strRegex        = new Regex(@"""((\\"")|[^""\n\r])*""");
                NUMBER_STYLE    = new TextStyle(Brushes.Brown, null, FontStyle.Regular);
                BINDING_IDENT_STYLE = new TextStyle(Brushes.Blue, null, FontStyle.Regular);

                var knowns = PRMFile.KnownMethods.ToList();
                knowns.Sort((f, s) => s.Length.CompareTo(f.Length));
                identifierRegex = new Regex(knowns.Aggregate((a, c) => @"\b" + a + @"\b|\b" + c + @"\b"));
                hexRegex        = new Regex(@"(?<=\s|\(|{|;|\[)0x[\da-zA-Z]+(?=\s|\)|}|;|\]|$)", RegexOptions.IgnoreCase);
                
                STRING_STYLE    = new TextStyle(Brushes.Green, null, FontStyle.Regular);
                HEXNUMBER_STYLE = new TextStyle(Brushes.Magenta, null, FontStyle.Regular);
                IDENT_STYLE     = new TextStyle(Brushes.DarkGreen, null, FontStyle.Regular);
            }

            public ColoredTextBox()
            {
                AllowMacroRecording = false;
                RightBracket    = ']';
                LeftBracket     = '[';
                RightBracket2   = '}';
                LeftBracket2    = '{';
            }

            public override void OnVisibleRangeChanged()
            {
                base.OnVisibleRangeChanged();
                DoStyling();
            }

            public override void OnTextChangedDelayed(Range range)
            {
                base.OnTextChangedDelayed(VisibleRange);
                DoStyling();
            }

            void DoStyling()
            {
                var vr = VisibleRange;
                ClearStylesBuffer();
                vr.ClearFoldingMarkers();

                vr.SetFoldingMarkers("\\(", "\\)");
                vr.SetStyle(STRING_STYLE,  strRegex);
                vr.SetStyle(NUMBER_STYLE,  floatRegex);
                if (userPattern != null)
                {
                    vr.SetStyle(BINDING_IDENT_STYLE, userPattern);
                }
                vr.SetStyle(IDENT_STYLE,   identifierRegex);
                vr.SetStyle(HEXNUMBER_STYLE, hexRegex);
            }
        }
    }
}
