using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace AppBase
{
    /// <summary>
    /// A dialog with an optional header (image, title, description) and a footer of buttons chosen
    /// by <see cref="ButtonsType"/>. Each footer button carries its type in Tag and raises
    /// <see cref="ButtonClicked"/>; OK, Cancel, Close and Abort also close the dialog with their
    /// result unless a handler sets DialogResult back to None.
    /// </summary>
    public class DialogForm : Form
    {
        [Flags]
        public enum ButtonsType
        {
            None = 0,
            Close = 1,
            OK = 2,
            Cancel = 4,
            Apply = 8,
            Reset = 16,
            Copy = 32,
            Generate = 64,
            Abort = 128,
            Load = 256,
            Save = 512,
            OKCancel = OK | Cancel,
            LOADSAVE = Load | Save,
        }

        /// <summary>
        /// Footer buttons from right to left.
        /// </summary>
        private static readonly ButtonsType[] buttonOrder =
        {
            ButtonsType.Close, ButtonsType.Apply, ButtonsType.Cancel, ButtonsType.OK, ButtonsType.Abort,
            ButtonsType.Generate, ButtonsType.Copy, ButtonsType.Reset, ButtonsType.Save, ButtonsType.Load,
        };

        private readonly Dictionary<ButtonsType, Button> buttons = new Dictionary<ButtonsType, Button>();
        private readonly Panel headerPanel;
        private readonly PictureBox headerImage;
        private readonly Label headerLabel;
        private readonly Label descriptionLabel;
        private readonly FlowLayoutPanel footerPanel;
        private readonly FlowLayoutPanel footerLeftPanel;
        private readonly Panel footer;
        private ButtonsType buttonsType;
        private bool disabledButtons;
        private bool showHeader;
        private bool showFooter = true;

        /// <summary>
        /// Shows validation errors beside the controls.
        /// </summary>
        protected ErrorProvider errorProvider;

        /// <summary>
        /// Raised with the clicked footer button as sender.
        /// </summary>
        public event EventHandler ButtonClicked;

        public DialogForm() : this(ButtonsType.OKCancel)
        {
        }

        /// <param name="buttons">the footer buttons</param>
        /// <param name="showHeader">whether the header is shown</param>
        /// <param name="leftButtons">those of the buttons that stand on the footer's left side</param>
        public DialogForm(ButtonsType buttons, bool showHeader = true, ButtonsType leftButtons = ButtonsType.None)
        {
            SuspendLayout();
            errorProvider = new ErrorProvider { ContainerControl = this, BlinkStyle = ErrorBlinkStyle.NeverBlink };
            headerImage = new PictureBox { Dock = DockStyle.Left, Width = 48, SizeMode = PictureBoxSizeMode.CenterImage };
            headerLabel = new Label { Dock = DockStyle.Top, Height = 20, Font = new Font(Font, FontStyle.Bold), Padding = new Padding(4, 4, 0, 0) };
            descriptionLabel = new Label { Dock = DockStyle.Fill, Padding = new Padding(12, 2, 0, 0) };
            headerPanel = new Panel { Dock = DockStyle.Top, Height = 56, BackColor = SystemColors.Window, Visible = showHeader };
            this.showHeader = showHeader;
            headerPanel.Controls.Add(descriptionLabel);
            headerPanel.Controls.Add(headerLabel);
            headerPanel.Controls.Add(headerImage);
            footerPanel = new FlowLayoutPanel { Dock = DockStyle.Fill, FlowDirection = FlowDirection.RightToLeft, WrapContents = false, Padding = new Padding(4) };
            footerLeftPanel = new FlowLayoutPanel { Dock = DockStyle.Left, AutoSize = true, WrapContents = false, Padding = new Padding(4) };
            footer = new Panel { Dock = DockStyle.Bottom, Height = 38 };
            footer.Controls.Add(footerPanel);
            footer.Controls.Add(footerLeftPanel);
            Controls.Add(headerPanel);
            Controls.Add(footer);
            StartPosition = FormStartPosition.CenterParent;
            ShowInTaskbar = false;
            MinimizeBox = false;
            MaximizeBox = false;
            ShowIcon = false;
            leftButtonTypes = leftButtons;
            Buttons = buttons;
            ResumeLayout(false);
        }

        private readonly ButtonsType leftButtonTypes;

        /// <summary>
        /// The footer buttons; setting it rebuilds the footer.
        /// </summary>
        public ButtonsType Buttons
        {
            get => buttonsType;
            set
            {
                buttonsType = value;
                AcceptButton = CancelButton = null;
                foreach (var b in buttons.Values)
                    b.Dispose();
                buttons.Clear();
                foreach (var type in buttonOrder)
                {
                    if ((value & type) == 0)
                        continue;
                    var btn = new Button { Text = type.ToString(), Tag = type, AutoSize = true, MinimumSize = new Size(75, 23), UseVisualStyleBackColor = true };
                    switch (type)
                    {
                        case ButtonsType.OK: btn.DialogResult = DialogResult.OK; AcceptButton = btn; break;
                        case ButtonsType.Cancel: btn.DialogResult = DialogResult.Cancel; CancelButton = btn; break;
                        case ButtonsType.Close: btn.DialogResult = DialogResult.Cancel; CancelButton = btn; break;
                        case ButtonsType.Abort: btn.DialogResult = DialogResult.Abort; break;
                    }
                    btn.Enabled = !disabledButtons || btn.DialogResult != DialogResult.None;
                    btn.Click += onButtonClick;
                    buttons[type] = btn;
                    ((leftButtonTypes & type) != 0 ? footerLeftPanel : footerPanel).Controls.Add(btn);
                }
            }
        }

        private void onButtonClick(object sender, EventArgs e) => ButtonClicked?.Invoke(sender, e);

        /// <summary>
        /// The footer button of the given type, null if the dialog has none.
        /// </summary>
        public Button getButton(ButtonsType type)
        {
            buttons.TryGetValue(type, out var btn);
            return btn;
        }

        public void SetButtonState(ButtonsType type, bool enabled)
        {
            var btn = getButton(type);
            if (btn != null)
                btn.Enabled = enabled;
        }

        public void SetButtonText(ButtonsType type, string text)
        {
            var btn = getButton(type);
            if (btn != null)
                btn.Text = text;
        }

        /// <summary>
        /// True disables the footer buttons that don't close the dialog (Apply, Save, ...), false
        /// enables them; OK, Cancel, Close and Abort stay enabled.
        /// </summary>
        public bool DisabledButtons
        {
            get => disabledButtons;
            set
            {
                disabledButtons = value;
                foreach (var b in buttons.Values)
                    b.Enabled = !value || b.DialogResult != DialogResult.None;
            }
        }

        public bool ShowHeader
        {
            get => showHeader;
            set => headerPanel.Visible = showHeader = value;
        }

        public bool ShowFooter
        {
            get => showFooter;
            set => footer.Visible = showFooter = value;
        }

        /// <summary>
        /// The height header and footer take (those shown).
        /// </summary>
        internal int frameHeight => (showHeader ? headerPanel.Height : 0) + (showFooter ? footer.Height : 0);

        public Image HeaderImage
        {
            get => headerImage.Image;
            set => headerImage.Image = value;
        }

        public string HeaderText
        {
            get => headerLabel.Text;
            set => headerLabel.Text = value;
        }

        public string DescriptionText
        {
            get => descriptionLabel.Text;
            set => descriptionLabel.Text = value;
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
                errorProvider.Dispose();
            base.Dispose(disposing);
        }
    }

    /// <summary>
    /// Texts of the dialog buttons, as DialogForm labels them.
    /// </summary>
    public static class SR
    {
        public static readonly string OK = DialogForm.ButtonsType.OK.ToString();
    }
}
