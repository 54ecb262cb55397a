/*
 * Shows modal task dialogs built from a shared form, TaskDialogForm, and returns the user's
 * choice. Each Show method creates the form, adds one control per choice through AddChoice, and
 * then calls Run. Run appends the expanded text, check box and footer below the choices, sizes the
 * form to fit, shows it, and turns the outcome into an index. A choice's index reaches Result
 * through its event handler. Run gives Result back only when the dialog closed with OK, and -1
 * otherwise. The static VerificationChecked is overwritten by every Run.
 */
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
    /// The buttons of a task dialog message.
    /// </summary>
    public enum eButtons
    {
        OK,
    }

    /// <summary>
    /// Task dialogs: a main instruction with content, expanded information and footer, a choice
    /// between command buttons or radio buttons, and a verification check box ("don't ask
    /// again"). Choices are given as one text: commands separated by ";;", radio buttons by '|'.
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
                // An empty or null text gives no buttons, so only Cancel, if shown, can close the
                // dialog.
                var choices = split(commandButtons, ";;");
                for (int i = 0; i < choices.Length; i++)
                {
                    // The loop variable is shared by all lambdas; this copy gives each button its
                    // own index instead of choices.Length.
                    int index = i;
                    var btn = new Button { Text = choices[i], TextAlign = ContentAlignment.MiddleLeft, AutoSize = true, Dock = DockStyle.Top, FlatStyle = FlatStyle.Flat };
                    btn.FlatAppearance.BorderSize = 0;
                    // Setting DialogResult closes the modal form, and OK makes Run return this
                    // index rather than -1.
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
                var choices = split(radioButtons, "|");
                // Result is preset because Checked is set in the initializer before the handler is
                // attached, so no CheckedChanged event reports the default.
                dlg.Result = defaultIndex < choices.Length ? defaultIndex : -1;
                for (int i = 0; i < choices.Length; i++)
                {
                    int index = i;
                    var radio = new RadioButton { Text = choices[i], AutoSize = true, Dock = DockStyle.Top, Checked = i == defaultIndex };
                    // CheckedChanged fires for the radio that loses its check too; only the newly
                    // checked one writes its index.
                    radio.CheckedChanged += (s, e) => { if (radio.Checked) dlg.Result = index; };
                    dlg.AddChoice(radio);
                }
                return dlg.Run(owner);
            }
        }

        /// <summary>
        /// A message: main instruction, content and the given buttons.
        /// </summary>
        public static DialogResult MessageBox(IWin32Window owner, string title, string mainInstruction, string content, eButtons buttons, eIcons icon)
        {
            using (var dlg = new TaskDialogForm(title, mainInstruction, content, null, null, null, icon, eIcons.NoIcon, DialogForm.ButtonsType.OK))
            {
                dlg.Run(owner);
                // The button the user clicked decides the result, since Run's index is meaningless
                // without choices.
                return dlg.DialogResult;
            }
        }

        /// <summary>
        /// StringSplitOptions.None keeps empty items, so "A;;;;B" split on ";;" yields "A", "",
        /// "B", and the empty text still becomes a button.
        /// </summary>
        private static string[] split(string choices, string separator) =>
            string.IsNullOrEmpty(choices) ? new string[0] : choices.Split(new[] { separator }, StringSplitOptions.None);

        /// <summary>
        /// Each call makes a new bitmap; NoIcon and any value not matched give null, which callers
        /// treat as no image.
        /// </summary>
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
        /// The form of a task dialog: the choices stack between header and footer texts; the
        /// form takes the height they need.
        /// </summary>
        private sealed class TaskDialogForm : DialogForm
        {
            /// <summary>
            /// Top-down without wrapping, so choices and the trailing texts stack in the order they
            /// are added.
            /// </summary>
            private readonly FlowLayoutPanel body = new FlowLayoutPanel { Dock = DockStyle.Fill, FlowDirection = FlowDirection.TopDown, WrapContents = false, AutoScroll = true, Padding = new Padding(12, 6, 12, 6) };
            private readonly string expandedInfo, footer, verificationText;
            private readonly eIcons footerIcon;
            private CheckBox verification;

            /// <summary>
            /// The chosen index, or -1 when none has been chosen.
            /// </summary>
            internal int Result = -1;

            internal TaskDialogForm(string title, string mainInstruction, string content, string expandedInfo, string footer, string verificationText,
                eIcons mainIcon, eIcons footerIcon, ButtonsType buttons) : base(buttons)
            {
                Text = title;
                HeaderText = mainInstruction;
                DescriptionText = content;
                HeaderImage = image(mainIcon);
                this.expandedInfo = expandedInfo;
                this.footer = footer;
                this.footerIcon = footerIcon;
                this.verificationText = verificationText;
                Controls.Add(body);
                // Index 0 is docked last, so the Fill panel takes only the space the base form's
                // docked controls leave.
                Controls.SetChildIndex(body, 0);
            }

            internal void AddChoice(Control choice)
            {
                // The fixed minimum width makes every choice as wide as the measuring width used
                // in Run.
                choice.MinimumSize = new Size(380, 0);
                body.Controls.Add(choice);
            }

            /// <summary>
            /// Must run once, after every AddChoice, because it appends the trailing controls and
            /// measures all of the body.
            /// </summary>
            internal int Run(IWin32Window owner)
            {
                if (!string.IsNullOrEmpty(expandedInfo))
                    body.Controls.Add(new Label { Text = expandedInfo, AutoSize = true, MaximumSize = new Size(380, 0), Margin = new Padding(3, 9, 3, 3) });
                if (!string.IsNullOrEmpty(verificationText))
                {
                    verification = new CheckBox { Text = verificationText, AutoSize = true, Margin = new Padding(3, 9, 3, 3) };
                    body.Controls.Add(verification);
                }
                if (!string.IsNullOrEmpty(footer))
                {
                    var line = new FlowLayoutPanel { AutoSize = true, WrapContents = false, Margin = new Padding(3, 9, 3, 3) };
                    var icon = image(footerIcon);
                    if (icon != null)
                        line.Controls.Add(new PictureBox { Image = icon, SizeMode = PictureBoxSizeMode.AutoSize });
                    line.Controls.Add(new Label { Text = footer, AutoSize = true, MaximumSize = new Size(340, 0), Margin = new Padding(3, 6, 3, 3) });
                    body.Controls.Add(line);
                }
                // Height sums each control's preferred height at width 380 plus its vertical
                // margin. For example, two buttons of preferred height 30 with the default margin
                // of 3 give 12 + 2 × (30 + 6) = 84.
                int height = body.Padding.Vertical, width = 420;
                foreach (Control c in body.Controls)
                {
                    var size = c.GetPreferredSize(new Size(380, 0));
                    height += size.Height + c.Margin.Vertical;
                    width = Math.Max(width, size.Width + c.Margin.Horizontal + body.Padding.Horizontal);
                }
                // The height is capped at 600, and AutoScroll on the body lets taller content
                // scroll.
                ClientSize = new Size(width, Math.Min(600, height + frameHeight));
                var result = ShowDialog(owner);
                // This is read after the dialog closes; it is false when no verification text was
                // given.
                VerificationChecked = verification?.Checked ?? false;
                return result == DialogResult.OK ? Result : -1;
            }
        }
    }
}
