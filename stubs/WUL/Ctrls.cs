// Stand-in for WUL's skinned controls, built on Windows Forms: every G* control is a GControl (a
// Control), GControls is its child collection, and skin names draw as plain colours.
using System;
using System.Collections;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Net;
using System.Windows.Forms;
using WUL.Engine;
using WUL.Forms;

namespace WUL.Ctrls
{
    public class GControl : Control
    {
        private string backgroundSkin;

        public GControl()
        {
            SetStyle(ControlStyles.SupportsTransparentBackColor | ControlStyles.UserPaint | ControlStyles.AllPaintingInWmPaint
                | ControlStyles.OptimizedDoubleBuffer | ControlStyles.ResizeRedraw, true);
        }

        public GControlCollection GControls { get { return new GControlCollection(this); } }

        /// <summary>The handle of the window that hosts the control.</summary>
        public IntPtr ContainerHandle { get { return (FindForm() ?? (Control)this).Handle; } }

        public string BackgroundSkin { get { return backgroundSkin; } set { backgroundSkin = value; Invalidate(); } }

        protected override void OnPaintBackground(PaintEventArgs e)
        {
            base.OnPaintBackground(e);
            if (!string.IsNullOrEmpty(backgroundSkin))
                using (var brush = new SolidBrush(SkinEngine.ColorOf(backgroundSkin, this is GButton)))
                    e.Graphics.FillRectangle(brush, ClientRectangle);
        }

        protected static TextFormatFlags Flags(ContentAlignment align, bool wrap, bool ellipsis)
        {
            TextFormatFlags flags = wrap ? TextFormatFlags.WordBreak : TextFormatFlags.SingleLine;
            if (ellipsis) flags |= TextFormatFlags.EndEllipsis;
            string name = align.ToString();
            if (name.StartsWith("Middle")) flags |= TextFormatFlags.VerticalCenter;
            else if (name.StartsWith("Bottom")) flags |= TextFormatFlags.Bottom;
            if (name.EndsWith("Center")) flags |= TextFormatFlags.HorizontalCenter;
            else if (name.EndsWith("Right")) flags |= TextFormatFlags.Right;
            return flags;
        }

        protected override void OnTextChanged(EventArgs e)
        {
            base.OnTextChanged(e);
            Invalidate();
        }

        /// <summary>A control given a new parent is drawn in front, as one added through GControls.Add.</summary>
        protected override void OnParentChanged(EventArgs e)
        {
            base.OnParentChanged(e);
            if (Parent != null)
                BringToFront();
        }
    }

    /// <summary>A control's children, painted in the order they were added: the last added is in front.</summary>
    public class GControlCollection : IEnumerable
    {
        private readonly Control owner;

        internal GControlCollection(Control owner)
        {
            this.owner = owner;
        }

        public void Add(Control control)
        {
            owner.Controls.Add(control);
            control.BringToFront();
        }

        public IEnumerator GetEnumerator()
        {
            return owner.Controls.GetEnumerator();
        }
    }

    public class GHostForm : Form
    {
        private string skinName;

        public GHostForm()
        {
            DoubleBuffered = true;
        }

        public GControlCollection GControls { get { return new GControlCollection(this); } }

        public bool FullSkin { get; set; }

        public string SkinName { get { return skinName; } set { skinName = value; BackColor = SkinEngine.ColorOf(value); } }
    }

    public class GPanel : GControl
    {
        public new event SkinPaintEventHandler Paint;

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            if (Paint != null)
                Paint(this, new SkinPaintEventArgs(e.Graphics, e.ClipRectangle));
        }
    }

    public class GWizardPage : GPanel
    {
    }

    /// <summary>Pages fill the control; only the active page is visible.</summary>
    public class GWizardControl : GControl, ISupportInitialize
    {
        private GWizardPage activePage;

        public GWizardControl()
        {
            Pages = new PageCollection(this);
        }

        public PageCollection Pages { get; private set; }

        public GWizardPage ActivePage
        {
            get { return activePage; }
            set
            {
                activePage = value;
                foreach (GWizardPage page in Pages)
                    page.Visible = page == value;
            }
        }

        public void BeginInit() { }
        public void EndInit() { }

        public class PageCollection : Collection<GWizardPage>
        {
            private readonly GWizardControl owner;

            internal PageCollection(GWizardControl owner)
            {
                this.owner = owner;
            }

            protected override void InsertItem(int index, GWizardPage page)
            {
                base.InsertItem(index, page);
                page.Dock = DockStyle.Fill;
                page.Visible = page == owner.activePage;
                owner.Controls.Add(page);
            }
        }
    }

    public class GLabel : GControl
    {
        private bool autoHeight;
        private ContentAlignment textAlign = ContentAlignment.TopLeft;

        public bool AutoEllipsis { get; set; }

        /// <summary>Keeps the height at the text's wrapped height at the current width.</summary>
        public bool AutoHeight { get { return autoHeight; } set { autoHeight = value; FitHeight(); } }

        public ContentAlignment TextAlign { get { return textAlign; } set { textAlign = value; Invalidate(); } }

        private void FitHeight()
        {
            if (!autoHeight || Width <= 0) return;
            int height = TextRenderer.MeasureText(Text + " ", Font, new Size(Width, int.MaxValue), TextFormatFlags.WordBreak).Height;
            Height = MaximumSize.Height > 0 ? Math.Min(height, MaximumSize.Height) : height;
        }

        public override Size GetPreferredSize(Size proposedSize)
        {
            return TextRenderer.MeasureText(Text, Font) + new Size(Padding.Horizontal, Padding.Vertical);
        }

        protected override void OnTextChanged(EventArgs e) { base.OnTextChanged(e); FitHeight(); if (AutoSize) Size = GetPreferredSize(Size.Empty); }
        protected override void OnFontChanged(EventArgs e) { base.OnFontChanged(e); FitHeight(); }
        protected override void OnResize(EventArgs e) { base.OnResize(e); FitHeight(); }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            TextRenderer.DrawText(e.Graphics, Text, Font, ClientRectangle, Enabled ? ForeColor : SystemColors.GrayText,
                Flags(textAlign, !AutoSize, AutoEllipsis));
        }
    }

    public class GButton : GControl, IButtonControl
    {
        private bool isChecked, hot, pressed;
        private string glyphSkin;

        public GButton()
        {
            Size = new Size(96, 32);
            ForeColor = Color.White;
        }

        public string GlyphSkin { get { return glyphSkin; } set { glyphSkin = value; Invalidate(); } }
        public bool AutoCheck { get; set; }
        public bool WordWrap { get; set; }
        public DialogResult DialogResult { get; set; }

        /// <summary>Checking an AutoCheck button unchecks the other AutoCheck buttons of its parent.</summary>
        public bool Checked
        {
            get { return isChecked; }
            set
            {
                isChecked = value;
                if (value && AutoCheck && Parent != null)
                    foreach (var other in Parent.Controls.OfType<GButton>().Where(b => b != this && b.AutoCheck))
                        other.Checked = false;
                Invalidate();
            }
        }

        public void NotifyDefault(bool value) { }

        public void PerformClick()
        {
            if (Enabled) OnClick(EventArgs.Empty);
        }

        protected override void OnClick(EventArgs e)
        {
            if (AutoCheck) Checked = true;
            base.OnClick(e);
            Form form = FindForm();
            if (DialogResult != DialogResult.None && form != null && form.Modal)
                form.DialogResult = DialogResult;
        }

        protected override void OnMouseEnter(EventArgs e) { hot = true; Invalidate(); base.OnMouseEnter(e); }
        protected override void OnMouseLeave(EventArgs e) { hot = pressed = false; Invalidate(); base.OnMouseLeave(e); }
        protected override void OnMouseDown(MouseEventArgs e) { pressed = true; Invalidate(); base.OnMouseDown(e); }
        protected override void OnMouseUp(MouseEventArgs e) { pressed = false; Invalidate(); base.OnMouseUp(e); }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            Color face = SkinEngine.ColorOf(BackgroundSkin ?? "GButton", true);
            if (!Enabled) face = ControlPaint.Light(face, 0.8f);
            else if (pressed || isChecked) face = ControlPaint.Dark(face, 0.1f);
            else if (hot) face = ControlPaint.Light(face, 0.3f);
            using (var brush = new SolidBrush(face))
                e.Graphics.FillRectangle(brush, ClientRectangle);
            Rectangle text = ClientRectangle;
            if (!string.IsNullOrEmpty(glyphSkin))
            {
                int size = Math.Min(Height, Width) / 2;
                using (var brush = new SolidBrush(SkinEngine.ColorOf(glyphSkin)))
                    e.Graphics.FillEllipse(brush, (Width - size) / 2, (Height - size) / 2, size, size);
            }
            TextRenderer.DrawText(e.Graphics, Text, Font, text, ForeColor,
                Flags(ContentAlignment.MiddleCenter, WordWrap, true));
        }
    }

    /// <summary>Checking one radio button unchecks the others of its parent; a click checks it.</summary>
    public class GRadioButton : GControl
    {
        private bool isChecked;

        public string SkinName { get; set; }
        public bool WordWrap { get; set; }
        public ContentAlignment ContentLayout { get; set; }

        public bool Checked
        {
            get { return isChecked; }
            set
            {
                isChecked = value;
                if (value && Parent != null)
                    foreach (var other in Parent.Controls.OfType<GRadioButton>().Where(b => b != this))
                        other.Checked = false;
                Invalidate();
            }
        }

        protected override void OnClick(EventArgs e)
        {
            Checked = true;
            base.OnClick(e);
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            int line = Font.Height;
            e.Graphics.DrawEllipse(Pens.Gray, 2, (line - 14) / 2 + 1, 14, 14);
            if (isChecked)
                using (var brush = new SolidBrush(SkinEngine.ColorOf(SkinName ?? "RadioButton", true)))
                    e.Graphics.FillEllipse(brush, 5, (line - 14) / 2 + 4, 9, 9);
            TextRenderer.DrawText(e.Graphics, Text, Font, new Rectangle(22, 0, Width - 22, Height), ForeColor,
                Flags(ContentLayout, WordWrap, false));
        }
    }

    /// <summary>A text box whose PlaceHolderText shows while it is empty.</summary>
    public class GTextBox : GControl
    {
        private readonly RichTextBox box = new RichTextBox { BorderStyle = BorderStyle.None, Dock = DockStyle.Fill, Multiline = false };
        private readonly Label placeHolder = new Label { Dock = DockStyle.Fill, ForeColor = Color.Gray };

        public GTextBox()
        {
            SetStyle(ControlStyles.Selectable, true);
            Size = new Size(200, 28);
            BackColor = Color.White;
            Controls.Add(box);
            Controls.Add(placeHolder);
            placeHolder.BringToFront();
            placeHolder.Click += (s, e) => box.Focus();
            box.TextChanged += (s, e) => { placeHolder.Visible = box.TextLength == 0; OnTextChanged(e); };
            box.GotFocus += (s, e) => placeHolder.Visible = false;
            box.LostFocus += (s, e) => placeHolder.Visible = box.TextLength == 0;
        }

        public override string Text { get { return box.Text; } set { box.Text = value; } }
        public string PlaceHolderText { get { return placeHolder.Text; } set { placeHolder.Text = value; } }
        public bool Multiline { get { return box.Multiline; } set { box.Multiline = value; } }
        public RichTextBoxScrollBars ScrollBars { get { return box.ScrollBars; } set { box.ScrollBars = value; } }
        public int MaxLength { get { return box.MaxLength; } set { box.MaxLength = value; } }

        public void Clear()
        {
            box.Clear();
        }

        protected override void OnGotFocus(EventArgs e)
        {
            base.OnGotFocus(e);
            box.Focus();
        }

        protected override void OnPaintBackground(PaintEventArgs e)
        {
            base.OnPaintBackground(e);
            e.Graphics.DrawRectangle(Pens.Silver, 0, 0, Width - 1, Height - 1);
        }

        protected override void OnBackColorChanged(EventArgs e)
        {
            base.OnBackColorChanged(e);
            box.BackColor = placeHolder.BackColor = BackColor == Color.Transparent ? Color.White : BackColor;
        }
    }

    public class GRichTextBox : GControl
    {
        /// <summary>Lines of the text once wrapped at the control's width and font.</summary>
        public int LineCount
        {
            get
            {
                int line = TextRenderer.MeasureText("Wg", Font).Height;
                int height = TextRenderer.MeasureText(Text, Font, new Size(Math.Max(1, Width), int.MaxValue), TextFormatFlags.WordBreak).Height;
                return Math.Max(1, (height + line / 2) / line);
            }
        }
    }

    public class GProgressBar : GControl
    {
        private int value, maximum = 100;

        public GProgressBar()
        {
            Size = new Size(200, 8);
        }

        public int Value { get { return value; } set { this.value = Math.Max(0, Math.Min(maximum, value)); Invalidate(); } }
        public int Maximum { get { return maximum; } set { maximum = value; Invalidate(); } }
        public ProgressBarStyle Style { get; set; }
        public bool ShowPercent { get; set; }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            e.Graphics.FillRectangle(Brushes.Gainsboro, ClientRectangle);
            e.Graphics.FillRectangle(Brushes.DodgerBlue, 0, 0, maximum == 0 ? 0 : Width * value / maximum, Height);
            if (ShowPercent)
                TextRenderer.DrawText(e.Graphics, value * 100 / Math.Max(1, maximum) + "%", Font, ClientRectangle, ForeColor,
                    Flags(ContentAlignment.MiddleCenter, false, false));
        }
    }

    /// <summary>A picture: a loaded image, or else its skin name drawn as a plain colour.</summary>
    public class GImage : GControl, ISupportInitialize
    {
        private string skinName;

        public GImage()
        {
            Size = new Size(64, 64);
        }

        public Image Image { get; private set; }
        public PictureBoxSizeMode SizeMode { get; set; }

        public string SkinName
        {
            get { return skinName; }
            set { skinName = value; if (!string.IsNullOrEmpty(value)) Image = null; Invalidate(); }
        }

        /// <summary>Loads a file, or downloads an http(s) URL; throws when neither gives an image.</summary>
        public void Load(string pathOrUrl)
        {
            byte[] data = pathOrUrl.StartsWith("http", StringComparison.OrdinalIgnoreCase)
                ? new WebClient().DownloadData(pathOrUrl)
                : File.ReadAllBytes(pathOrUrl);
            Image = new Bitmap(new MemoryStream(data));
            Invalidate();
        }

        public void BeginInit() { }
        public void EndInit() { }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            if (Image == null)
            {
                if (!string.IsNullOrEmpty(skinName))
                    using (var brush = new SolidBrush(SkinEngine.ColorOf(skinName)))
                        e.Graphics.FillRectangle(brush, ClientRectangle);
                return;
            }
            Rectangle target = ClientRectangle;
            if (SizeMode == PictureBoxSizeMode.Normal) target = new Rectangle(Point.Empty, Image.Size);
            else if (SizeMode == PictureBoxSizeMode.CenterImage) target = new Rectangle((Width - Image.Width) / 2, (Height - Image.Height) / 2, Image.Width, Image.Height);
            else if (SizeMode == PictureBoxSizeMode.Zoom)
            {
                float scale = Math.Min((float)Width / Image.Width, (float)Height / Image.Height);
                Size size = new Size((int)(Image.Width * scale), (int)(Image.Height * scale));
                target = new Rectangle((Width - size.Width) / 2, (Height - size.Height) / 2, size.Width, size.Height);
            }
            e.Graphics.DrawImage(Image, target);
        }
    }

    /// <summary>
    /// A card in a GPhotoListView. Mouse enter and leave are raised for the card as a whole, not
    /// again when the pointer crosses its children.
    /// </summary>
    public class GPhotoListItem : GControl
    {
        private const int WM_MOUSELEAVE = 0x02A3;
        private bool hovered;
        private Color borderColor = Color.Silver;

        public Color BorderColor { get { return borderColor; } set { borderColor = value; Invalidate(); } }
        public SizeF AutoScaleDimensions { get; set; }
        public AutoScaleMode AutoScaleMode { get; set; }

        private bool PointerInside { get { return ClientRectangle.Contains(PointToClient(Cursor.Position)); } }

        protected override void OnControlAdded(ControlEventArgs e)
        {
            base.OnControlAdded(e);
            e.Control.MouseEnter += (s, a) => { if (!hovered) OnMouseEnter(a); };
            e.Control.MouseLeave += (s, a) => { if (hovered && !PointerInside) OnMouseLeave(a); };
        }

        protected override void OnMouseEnter(EventArgs e) { hovered = true; base.OnMouseEnter(e); }
        protected override void OnMouseLeave(EventArgs e) { hovered = false; base.OnMouseLeave(e); }

        protected override void WndProc(ref Message m)
        {
            if (m.Msg == WM_MOUSELEAVE && PointerInside)
                return;
            base.WndProc(ref m);
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            using (var pen = new Pen(borderColor))
                e.Graphics.DrawRectangle(pen, 0, 0, Width - 1, Height - 1);
        }
    }

    /// <summary>Items laid out left to right in rows of ImageSize cells (IconSpacing apart), scrolling vertically.</summary>
    public class GPhotoListView : GControl
    {
        private readonly Panel view = new Panel { Dock = DockStyle.Fill, AutoScroll = true };
        private int updating;
        private Size imageSize = new Size(80, 80), iconSpacing;

        public GPhotoListView()
        {
            Items = new ItemCollection(this);
            Controls.Add(view);
        }

        public ItemCollection Items { get; private set; }
        public Size ImageSize { get { return imageSize; } set { imageSize = value; Arrange(); } }
        public Size IconSpacing { get { return iconSpacing; } set { iconSpacing = value; Arrange(); } }
        public Color BorderColor { get; set; }
        public BorderStyle BorderStyle { get; set; }
        public bool HideLabels { get; set; }
        public Color OutlineColor { get; set; }
        public Size ScrollBarSize { get; set; }
        public SelectionMode SelectionMode { get; set; }
        public bool FloatScrollBar { get; set; }
        public Color FrameSelectionBorderColor { get; set; }
        public Color FrameSelectionFillColor { get; set; }
        public Color HighlightBackColor { get; set; }
        public Color HighlightForeColor { get; set; }
        public Color HighlightNoFocusBackColor { get; set; }
        public Color HighlightNoFocusForeColor { get; set; }

        public void BeginUpdate() { updating++; view.SuspendLayout(); }
        public void EndUpdate() { updating--; view.ResumeLayout(); Arrange(); }

        protected override void OnBackColorChanged(EventArgs e) { base.OnBackColorChanged(e); view.BackColor = BackColor; }
        protected override void OnResize(EventArgs e) { base.OnResize(e); Arrange(); }
        protected override void OnPaddingChanged(EventArgs e) { base.OnPaddingChanged(e); Arrange(); }

        private void Arrange()
        {
            if (updating > 0 || view == null) return;
            int cellWidth = imageSize.Width + iconSpacing.Width, cellHeight = imageSize.Height + iconSpacing.Height;
            int columns = Math.Max(1, (view.ClientSize.Width - Padding.Horizontal) / Math.Max(1, cellWidth));
            for (int i = 0; i < Items.Count; i++)
            {
                Control item = Items[i];
                int x = Padding.Left + i % columns * cellWidth + (imageSize.Width - item.Width) / 2;
                int y = Padding.Top + i / columns * cellHeight + (imageSize.Height - item.Height) / 2;
                item.Location = new Point(x + view.AutoScrollPosition.X, y + view.AutoScrollPosition.Y);
            }
        }

        public class ItemCollection : Collection<GPhotoListItem>
        {
            private readonly GPhotoListView owner;

            internal ItemCollection(GPhotoListView owner)
            {
                this.owner = owner;
            }

            protected override void InsertItem(int index, GPhotoListItem item)
            {
                base.InsertItem(index, item);
                owner.view.Controls.Add(item);
                owner.Arrange();
            }

            protected override void ClearItems()
            {
                foreach (var item in this)
                {
                    owner.view.Controls.Remove(item);
                    item.Dispose();
                }
                base.ClearItems();
            }
        }
    }
}
