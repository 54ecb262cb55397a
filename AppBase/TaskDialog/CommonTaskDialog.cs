using System;
using System.Drawing;
using System.Windows.Forms;

namespace AppBase.TaskDialog
{
    /// <summary>
    /// The icons of a task dialog.
    /// </summary>
    public enum eIcons
    {
        NoIcon,
        Information,
        Warning,
        Error,
        Question,
    }

    /// <summary>
    /// Task dialogs: a main instruction with content, expanded information and footer, a choice
    /// between command buttons or radio buttons, and a verification check box ("don't ask
    /// again"). Choices are given as one text, separated by '|'.
    /// </summary>
    public static class CommonTaskDialog
    {
        /// <summary>
        /// The state of the verification check box when the last dialog closed.
        /// </summary>
        public static bool VerificationChecked { get; private set; }

        /// <summary>
        /// Offers the commands as buttons; returns the index of the chosen one, -1 on cancel.
        /// </summary>
        public static int ShowCommandBox(IWin32Window owner, string title, string mainInstruction, string content, string expandedInfo, string footer,
            string verificationText, string commandButtons, bool showCancelButton, eIcons mainIcon = eIcons.Information, eIcons footerIcon = eIcons.Information)
        {
            using (var dlg = new TaskDialogForm(title, mainInstruction, content, expandedInfo, footer, verificationText, mainIcon, footerIcon,
                showCancelButton ? DialogForm.ButtonsType.Cancel : DialogForm.ButtonsType.None))
            {
                var choices = split(commandButtons);
                for (int i = 0; i < choices.Length; i++)
                {
                    int index = i;
                    var btn = new Button { Text = choices[i], TextAlign = ContentAlignment.MiddleLeft, AutoSize = true, Dock = DockStyle.Top, FlatStyle = FlatStyle.Flat };
                    btn.FlatAppearance.BorderSize = 0;
                    btn.Click += (s, e) => { dlg.Result = index; dlg.DialogResult = DialogResult.OK; };
                    dlg.AddChoice(btn);
                }
                return dlg.Run(owner);
            }
        }

        /// <summary>
        /// Offers the choices as radio buttons, defaultIndex checked; returns the index of the
        /// checked one on OK, -1 on cancel.
        /// </summary>
        public static int ShowRadioBox(IWin32Window owner, string title, string mainInstruction, string content, string expandedInfo, string footer,
            string verificationText, string radioButtons, eIcons mainIcon, eIcons footerIcon, int defaultIndex)
        {
            using (var dlg = new TaskDialogForm(title, mainInstruction, content, expandedInfo, footer, verificationText, mainIcon, footerIcon,
                DialogForm.ButtonsType.OK | DialogForm.ButtonsType.Cancel))
            {
                var choices = split(radioButtons);
                dlg.Result = defaultIndex < choices.Length ? defaultIndex : -1;
                for (int i = 0; i < choices.Length; i++)
                {
                    int index = i;
                    var radio = new RadioButton { Text = choices[i], AutoSize = true, Dock = DockStyle.Top, Checked = i == defaultIndex };
                    radio.CheckedChanged += (s, e) => { if (radio.Checked) dlg.Result = index; };
                    dlg.AddChoice(radio);
                }
                return dlg.Run(owner);
            }
        }

        private static string[] split(string choices) => string.IsNullOrEmpty(choices) ? new string[0] : choices.Split('|');

        internal static Image image(eIcons icon)
        {
            switch (icon)
            {
                case eIcons.Information: return SystemIcons.Information.ToBitmap();
                case eIcons.Warning: return SystemIcons.Warning.ToBitmap();
                case eIcons.Error: return SystemIcons.Error.ToBitmap();
                case eIcons.Question: return SystemIcons.Question.ToBitmap();
                default: return null;
            }
        }

        /// <summary>
        /// The form of a task dialog: the choices stack between header and footer texts.
        /// </summary>
        private sealed class TaskDialogForm : DialogForm
        {
            private readonly Panel choicePanel = new Panel { Dock = DockStyle.Top, AutoSize = true, Padding = new Padding(12, 6, 12, 6) };
            private readonly CheckBox verification;

            internal int Result = -1;

            internal TaskDialogForm(string title, string mainInstruction, string content, string expandedInfo, string footer, string verificationText,
                eIcons mainIcon, eIcons footerIcon, ButtonsType buttons) : base(buttons)
            {
                SuspendLayout();
                Text = title;
                HeaderText = mainInstruction;
                DescriptionText = content;
                HeaderImage = image(mainIcon);
                AutoSize = true;
                AutoSizeMode = AutoSizeMode.GrowAndShrink;
                MinimumSize = new Size(360, 0);
                var body = new Panel { Dock = DockStyle.Fill, AutoSize = true };
                if (!string.IsNullOrEmpty(footer))
                    body.Controls.Add(new Label { Text = footer, Image = image(footerIcon), ImageAlign = ContentAlignment.MiddleLeft, TextAlign = ContentAlignment.MiddleLeft,
                        Dock = DockStyle.Top, AutoSize = true, Padding = new Padding(footerIcon == eIcons.NoIcon ? 12 : 40, 6, 12, 6) });
                if (!string.IsNullOrEmpty(verificationText))
                {
                    verification = new CheckBox { Text = verificationText, AutoSize = true, Dock = DockStyle.Top, Padding = new Padding(12, 3, 12, 3) };
                    body.Controls.Add(verification);
                }
                if (!string.IsNullOrEmpty(expandedInfo))
                    body.Controls.Add(new Label { Text = expandedInfo, Dock = DockStyle.Top, AutoSize = true, Padding = new Padding(12, 3, 12, 3) });
                body.Controls.Add(choicePanel);
                Controls.Add(body);
                Controls.SetChildIndex(body, 0);
                ResumeLayout(false);
            }

            internal void AddChoice(Control choice)
            {
                choicePanel.Controls.Add(choice);
                choicePanel.Controls.SetChildIndex(choice, 0);
            }

            internal int Run(IWin32Window owner)
            {
                var result = ShowDialog(owner);
                VerificationChecked = verification?.Checked ?? false;
                return result == DialogResult.OK ? Result : -1;
            }
        }
    }
}
