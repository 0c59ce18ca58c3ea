/*
 * Draws a borderless window's whole frame itself from OnPaint: a colored border, then a caption
 * bar with icon and title, then close, maximize/restore and minimize buttons. SetPadding and
 * SetCaptionRect turn the border and caption settings into layout padding and the caption
 * rectangle. DrawControlBox records each button's rectangle as it draws it. The mouse handlers and
 * UpdateButtonState read those rectangles to pick hover and pressed images, and OnMouseClick acts
 * on them. WndProc gives edge resizing and caption dragging through Win32 hit-test codes, and the
 * hiding WindowState property fits the window to the primary screen on maximize and brings back
 * the saved bounds on restore.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.ComponentModel;
using System.Runtime.InteropServices;
using System.Drawing.Imaging;
using System.Drawing.Drawing2D;
using System.Drawing.Design;

namespace TELBEVEX
{
    /// <summary>
    /// Because the constructor sets FormBorderStyle to None, the system draws no frame, so
    /// everything visible outside child controls comes from OnPaint. Controls are kept out of the
    /// frame by the padding that SetPadding writes.
    /// </summary>
    public class BaseForm : Form
    {
        private Color captionForeColor;         //标题栏文字颜色
        private Color captionBackgroundColor;   //标题栏背景颜色
        /// <summary>
        /// The CaptionHeight setter ignores values below 30, so this field stays at 30 or more.
        /// </summary>
        private int captionHeight = 40;         //标题栏高度
        private bool centerTitle = false;       //标题栏文字和图片是否居中
        private Font titleFont;                 //标题栏文字字体样式
        /** 
        * 边框颜色
        */
        private Color borderColor;
        /** 
        * 边框颜色
        */

        [DefaultValue(typeof(Color), "Red")]
        [Description("边框颜色")]
        [Category("边框")]
        public Color BorderColor { get { return borderColor; } set { borderColor = value; SetPadding(); } }

        /// <summary>
        /// This is the raw setting: layout and caption geometry use GetBorderWidth, which gives 0
        /// when the border is hidden or BorderColor is empty.
        /// </summary>
        private int borderWidth;
        /** 
        * 边框宽度
        */
        [DefaultValue(typeof(int), "10")]
        [Description("边框宽度")]
        [Category("边框")]
        public int BorderWidth { get { return borderWidth; } set { borderWidth = value; SetPadding(); } }

        private bool showBorder = true;//边框样式
        /// <summary>
        /// Recomputed by SetCaptionRect whenever padding or size changes. Property setters use it
        /// as the region to repaint, and OnMouseDoubleClick uses it as the area that toggles
        /// maximize.
        /// </summary>
        private Rectangle captionRect = Rectangle.Empty;
        /// <summary>
        /// 边框样式
        /// </summary>
        [DefaultValue(true)]
        [Description("边框样式")]
        [Category("边框")]
        public bool ShowBorder { get { return showBorder; } set { showBorder = value; SetPadding(); } }

        /// <summary>
        /// Filled in by DrawControlBox during painting, so they stay Empty until the first paint.
        /// Rectangle.Empty contains no point, so an undrawn button never matches a hit test.
        /// </summary>
        private Rectangle closeRect = Rectangle.Empty;
        private Rectangle maxRect = Rectangle.Empty;
        private Rectangle minRect = Rectangle.Empty;

        /// <summary>
        /// Written only by UpdateButtonState, and only to Normal, Hot or Pressed. GetCurButtonImg
        /// maps each state to the image that is drawn.
        /// </summary>
        private CaptionButtonState closeState = CaptionButtonState.Normal;
        private CaptionButtonState maxState = CaptionButtonState.Normal;
        private CaptionButtonState minState = CaptionButtonState.Normal;

        /// <summary>
        /// The icon is scaled to an IconWidth by IconWidth square. When the logo is shown, the
        /// title is moved right by this width plus a 6-pixel gap.
        /// </summary>
        private int iconWidth = 24;//窗体图标的长度
        /// <summary>
        /// Each caption button is a square of this side, and neighbouring buttons are 1 pixel
        /// apart.
        /// </summary>
        private int controlBoxWidth = 32;//标题栏按钮的长度
        /// <summary>
        /// 标题栏按钮是否居中显示
        /// </summary>
        [Description("标题栏按钮是否居中显示")]
        [Category("标题栏")]
        public bool ControlBoxInCenter
        {
            get { return controlBoxInCenter; }
            set { controlBoxInCenter = value; this.Invalidate(captionRect); }
        }

        /// <summary>
        /// When true, the icon, title and buttons are centred vertically in the band made of the
        /// top border plus the caption. When false, they are aligned to the top border plus
        /// TitleTopSpace.
        /// </summary>
        private bool controlBoxInCenter;
        /// <summary>
        /// Backs MaxToFullScreen. When set, the WindowState setter maximizes to the primary
        /// screen's full bounds instead of its working area.
        /// </summary>
        private bool isFullScreen;

        //关闭按钮图片
        Image closeImg = Resource.Close;
        //关闭按钮悬浮图片
        Image closeHotImg = Resource.Close_Hot;
        //关闭按钮鼠标按下图片
        Image closePressedImg = Resource.Close_Pressed;

        //最大化按钮图片
        Image maxImg = Resource.Max;
        //最大化按钮鼠标悬浮图片
        Image maxHotImg = Resource.Max_Hot;
        //最大化按钮鼠标按下图片
        Image maxPressedImg = Resource.Max_Pressed;

        //还原按钮图片
        Image restoreImg = Resource.Maxing;
        //还原按钮鼠标悬浮图片
        Image restoreHotImg = Resource.Maxing_Hot;
        //还原按钮鼠标按下图片
        Image restorePressedImg = Resource.Maxing_Pressed;

        //最小化按钮图片
        Image minImg = Resource.Mini;
        //最小化按钮鼠标悬浮图片
        Image minHotImg = Resource.Mini_Hot;
        //最小化按钮鼠标按下图片
        Image minPressedImg = Resource.Mini_Pressed;

        /// <summary>
        /// Added to the top offset of the icon and the title only when ControlBoxInCenter is false.
        /// Centred layout ignores it.
        /// </summary>
        [Description("标题栏文字与顶部的空隙")]
        [Category("标题栏")]
        public int TitleTopSpace { get { return mTitleTopSpace; } set { mTitleTopSpace = value; this.Invalidate(captionRect); } }

        private int mTitleTopSpace = 0;

        [DefaultValue(false)]
        [Description("最大化到全屏")]
        [Category("样式")]
        public bool MaxToFullScreen { get { return this.isFullScreen; } set { this.isFullScreen = value; } }

        /// <summary>
        /// Hides the designer's Padding. A value assigned here is only stored; layout padding comes
        /// from SetPadding writing base.Padding.
        /// </summary>
        [Browsable(false)]
        public Padding Padding { get; set; }

        /// <summary>
        /// The private setter lets only this class change the border style, which the constructor
        /// sets to None.
        /// </summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public new FormBorderStyle FormBorderStyle { get { return base.FormBorderStyle; } private set { base.FormBorderStyle = value; } }

        /// <summary>
        /// 标题栏文字颜色
        /// </summary>
        [Description("标题栏文字颜色")]
        [Category("标题栏")]
        public Color CaptionForeColor { get { return captionForeColor; } set { captionForeColor = value; this.Invalidate(captionRect); } }

        /// <summary>
        /// 标题栏背景颜色
        /// </summary>
        [DefaultValue(typeof(Color), "DimGray")]
        [Description("标题栏背景颜色")]
        [Category("标题栏")]
        public Color CaptionBackgroundColor { get { return captionBackgroundColor; } set { captionBackgroundColor = value; this.Invalidate(captionRect); } }

        /// <summary>
        /// 标题栏高度
        /// </summary>
        [DefaultValue(typeof(int), "40")]
        [Description("标题栏高度")]
        [Category("标题栏")]
        public int CaptionHeight { get { return captionHeight; } set { if (value >= 30) { captionHeight = value; SetPadding(); } } }

        [DefaultValue(typeof(bool), "false")]
        [Description("标题栏文字和Icon是否居中")]
        [Category("标题栏")]
        public bool CenterTitle { get { return centerTitle; } set { centerTitle = value; this.Invalidate(captionRect); } }

        /// <summary>
        /// The constructor sets this to true. When false, DrawTitle skips the text and the icon
        /// keeps its own vertical position.
        /// </summary>
        [DefaultValue(true)]
        [Description("是否显示标题文字")]
        [Category("标题栏")]
        public bool ShowTitle { get; set; }

        [Description("标题栏文字字体样式")]
        [Category("标题栏")]
        public Font TitleFont { get { return titleFont; } set { titleFont = value; this.Invalidate(captionRect); } }

        [Description("窗体图标的长度")]
        [Category("标题栏")]
        public int IconWidth { get { return iconWidth; } set { iconWidth = value; this.Invalidate(captionRect); } }

        [Description("标题栏按钮的长度")]
        [Category("标题栏")]
        public int ControlBoxWidth { get { return controlBoxWidth; } set { controlBoxWidth = value; this.Invalidate(captionRect); } }

        [Description("关闭按钮图片")]
        [Category("标题栏")]
        public Image CloseImg { get { return closeImg; } set { closeImg = value; this.Invalidate(captionRect); } }

        [Description("关闭按钮悬浮图片")]
        [Category("标题栏")]
        public Image CloseHotImg { get { return closeHotImg; } set { closeHotImg = value; this.Invalidate(captionRect); } }

        [Description("关闭按钮鼠标按下图片")]
        [Category("标题栏")]
        public Image ClosePressedImg { get { return closePressedImg; } set { closePressedImg = value; this.Invalidate(captionRect); } }

        [Description("最大化按钮图片")]
        [Category("标题栏")]
        public Image MaxImg { get { return maxImg; } set { maxImg = value; this.Invalidate(captionRect); } }

        [Description("最大化按钮鼠标悬浮图片")]
        [Category("标题栏")]
        public Image MaxHotImg { get { return maxHotImg; } set { maxHotImg = value; this.Invalidate(captionRect); } }

        [Description("最大化按钮鼠标点击图片")]
        [Category("标题栏")]
        public Image MaxPressedImg { get { return maxPressedImg; } set { maxPressedImg = value; this.Invalidate(captionRect); } }

        [Description("还原按钮图片")]
        [Category("标题栏")]
        public Image RestoreImg { get { return restoreImg; } set { restoreImg = value; this.Invalidate(captionRect); } }

        [Description("还原按钮鼠标悬浮图片")]
        [Category("标题栏")]
        public Image RestoreHotImg { get { return restoreHotImg; } set { restoreHotImg = value; this.Invalidate(captionRect); } }

        [Description("还原按钮鼠标按下图片")]
        [Category("标题栏")]
        public Image RestorePressedImg { get { return restorePressedImg; } set { restorePressedImg = value; this.Invalidate(captionRect); } }

        [Description("最小化按钮图片")]
        [Category("标题栏")]
        public Image MinImg { get { return minImg; } set { minImg = value; this.Invalidate(captionRect); } }

        [Description("最小化按钮鼠标悬浮图片")]
        [Category("标题栏")]
        public Image MinHotImg { get { return minHotImg; } set { minHotImg = value; this.Invalidate(captionRect); } }

        [Description("最小化按钮鼠标按下图片")]
        [Category("标题栏")]
        public Image MinPressedImg { get { return minPressedImg; } set { minPressedImg = value; this.Invalidate(captionRect); } }

        /// <summary>
        /// When false, DrawTitle draws no icon and the title starts at the left offset without the
        /// icon-width shift.
        /// </summary>
        bool showLogo = true;
        [DefaultValue(true)]
        [Description("最大化到全屏")]
        [Category("样式")]
        public bool ShowLogo { get { return showLogo; } set { showLogo = value; this.Invalidate(captionRect); } }


        /// <summary>
        /// Read by the WM_NCHITTEST branch of WndProc. When false, the 5-pixel resize edges are not
        /// reported.
        /// </summary>
        [DefaultValue(true)]
        [Description("是否允许用户调整大小")]
        [Category("边框")]
        public bool CustomResizeable { get; set; }

        /// <summary>
        /// These three shadow settings are read only in OnLoad, where they are copied to a new
        /// ShadowForm. Changing them after load does not reach that shadow.
        /// </summary>
        int shadowOpacity = 20;//阴影透明度
        int shadowRadius = 9;//阴影四个角圆角半径
        Padding shadowPadding = new Padding(10);//阴影区域大小

        [Description("阴影区域的大小")]
        [Category("窗体阴影")]
        public Padding ShadowPadding { get { return shadowPadding; } set { shadowPadding = value; } }
        /// <summary>
        /// Values outside 0 to 254 are ignored and the previous opacity is kept.
        /// </summary>
        [Description("阴影的透明度")]
        [Category("窗体阴影")]
        public int ShadowOpacity { get { return shadowOpacity; } set { if (value >= 0 && value < 255) { shadowOpacity = value; } } }
        [Description("阴影四个角圆角的直径")]
        [Category("窗体阴影")]
        public int ShadowRadius { get { return shadowRadius; } set { shadowRadius = value; } }

        [DllImport("user32.dll", CharSet = CharSet.Auto)]
        public static extern int SetClassLong(IntPtr hwnd, int nIndex, int dwNewLong);

        [DllImport("user32.dll", CharSet = CharSet.Auto)]
        public static extern int GetClassLong(IntPtr hwnd, int nIndex);

        /// <summary>
        /// Property setters here run their side effects right away: the border and caption setters
        /// call SetPadding, and the others invalidate captionRect. The final padding therefore
        /// reflects the last of these assignments.
        /// </summary>
        public BaseForm()
        {
            this.AutoScaleDimensions = new SizeF(96F, 96F);
            this.AutoScaleMode = AutoScaleMode.Dpi;
            this.ClientSize = new System.Drawing.Size(570, 366);
            this.DoubleBuffered = true;
            this.FormBorderStyle = FormBorderStyle.None;
            this.Name = "BaseForm";
            this.StartPosition = FormStartPosition.CenterScreen;
            this.Text = "BaseForm";
            this.MinimumSize = new Size(50, 50);
            // Caps the form at the primary screen's working area, which also bounds manual
            // resizing; a full-screen maximize lifts the cap until the form is restored.
            this.MaximumSize = new Size(Screen.PrimaryScreen.WorkingArea.Width, Screen.PrimaryScreen.WorkingArea.Height);

            //初始化非设计器中设置的属性
            CaptionForeColor = Color.White;
            // 40 passes the 30-or-more check, so SetPadding runs and recomputes captionRect.
            CaptionBackgroundColor = Color.DimGray;
            CaptionHeight = 40;
            this.BackColor = Color.White;
            CenterTitle = false;
            MaxToFullScreen = false;
            ShowTitle = true;
            this.ShowLogo = true;
            this.CustomResizeable = true;

            // Each of these setters calls SetPadding. After BorderWidth the padding is (10, 50,
            // 10, 10): 10 on the sides and bottom, and 40 + 10 = 50 on top.
            BorderColor = Color.Red;
            BorderWidth = 10;

            // UserPaint with AllPaintingInWmPaint lets OnPaint draw everything in one buffered
            // pass. ResizeRedraw repaints the whole form on resize, so the right-aligned buttons
            // and the border follow the new width.
            this.SetStyle(ControlStyles.UserPaint | ControlStyles.ResizeRedraw |
              ControlStyles.AllPaintingInWmPaint |
              ControlStyles.DoubleBuffer |
              ControlStyles.OptimizedDoubleBuffer,
              true);
            UpdateStyles();
            // Created after the base Font is in place, as a bold copy of it. DrawTitle falls back
            // to Font when titleFont is null.
            titleFont = new Font(this.Font, FontStyle.Bold);
        }

        /// <summary>
        /// The shadow is only created at run time, not in the designer. ShadowForm receives this
        /// form in its constructor, and the shadow settings are copied onto it afterwards.
        /// </summary>
        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            if (!DesignMode)
            {
                ShadowForm sf = new ShadowForm(this);
                sf.SurroundColor = this.BorderColor;
                sf.ShadowOpacity = this.ShadowOpacity;
                sf.ShadowPadding = this.ShadowPadding;
                sf.ShadowRadius = this.ShadowRadius;
            }
        }
        /// <summary>
        /// With border width 10 and caption height 40, the padding becomes left 10, top 50, right
        /// 10, bottom 10. With the border hidden it becomes top 40 only. The caption rectangle is
        /// then recomputed and the form repainted.
        /// </summary>
        private void SetPadding()
        {
            if (ShowBorder)
            {
                base.Padding = new Padding(GetBorderWidth(), CaptionHeight + GetBorderWidth(), GetBorderWidth(), GetBorderWidth());
            }
            else
            {
                base.Padding = new Padding(0, CaptionHeight, 0, 0);
            }
            SetCaptionRect();
            this.Invalidate();
        }
        /// <summary>
        /// Gives 0 when the border is hidden or BorderColor is Color.Empty. Padding, caption and
        /// button geometry all use this value rather than BorderWidth.
        /// </summary>
        private int GetBorderWidth()
        {
            if (!ShowBorder || BorderColor.IsEmpty) return 0;
            return BorderWidth;
        }
        /// <summary>
        /// For a form 570 pixels wide with a 10-pixel border, the caption is (10, 10, 550, 40): it
        /// starts below and inside the border. With no border it is (0, 0, 570, 40).
        /// </summary>
        private void SetCaptionRect()
        {
            if (ShowBorder)
            {
                captionRect = new Rectangle(GetBorderWidth(), GetBorderWidth(), Width - GetBorderWidth() * 2, CaptionHeight);
            }
            else
            {
                captionRect = new Rectangle(0, 0, Width, CaptionHeight);
            }
        }
        /// <summary>
        /// The icon and title start 6 pixels inside the border. In top-aligned mode, the shorter of
        /// the two is moved down by half the height difference so that they share a centre line.
        /// </summary>
        private void DrawTitle(Graphics g)
        {
            int titleX = (6 + GetBorderWidth());
            Font font = (this.titleFont == null ? this.Font : this.titleFont);
            Size titleSize = Size.Ceiling(g.MeasureString(this.Text, font));
            int iconY = GetBorderWidth() + TitleTopSpace;
            int titleY = GetBorderWidth() + TitleTopSpace;
            if (!ControlBoxInCenter)
            {
                //计算纵坐标
                if (ShowLogo && ShowTitle)
                {
                    // Example: text 18 pixels high, IconWidth 24, border 10, TitleTopSpace 0. The
                    // else branch runs, so iconY stays 10 and titleY becomes 10 + (24 - 18) / 2 =
                    // 13.
                    if (titleSize.Height > IconWidth)
                    {
                        iconY = titleY + (titleSize.Height - IconWidth) / 2;
                    }
                    else
                    {
                        titleY = iconY + (IconWidth - titleSize.Height) / 2;
                    }
                }
            }
            else
            {
                // Centres within the span from y = 0 to the caption bottom. With caption 40,
                // border 10 and icon 24, iconY = (40 + 10 - 24) / 2 = 13.
                iconY = (CaptionHeight + GetBorderWidth() - IconWidth) / 2;
                titleY = (CaptionHeight + GetBorderWidth() - titleSize.Height) / 2;
            }
            // The form icon is converted and rescaled on every paint. TileFlipXY stops GDI+ from
            // blending transparent pixels into the edges when it interpolates the scaled image.
            if (ShowLogo)
            {
                g.SmoothingMode = SmoothingMode.AntiAlias;
                ImageAttributes imgAttr = new ImageAttributes();
                imgAttr.SetWrapMode(System.Drawing.Drawing2D.WrapMode.TileFlipXY);
                using (Bitmap icon = Icon.ToBitmap())
                using (Bitmap bmpIcon = new Bitmap(icon, IconWidth, IconWidth))
                {
                    Rectangle destRect = new Rectangle(titleX, iconY, IconWidth, IconWidth);
                    g.DrawImage(bmpIcon, destRect, 0, 0, bmpIcon.Width, bmpIcon.Height, GraphicsUnit.Pixel, imgAttr);
                }
                imgAttr.Dispose();
            }
            if (ShowTitle)
            {
                //计算横坐标
                if (CenterTitle)
                {
                    // Centres across the whole form width, not just the caption. The icon, if
                    // shown, stays at the left.
                    titleX = (this.Width - titleSize.Width) / 2;
                }
                else if (ShowLogo)
                {
                    // The text is placed after the icon and a 6-pixel gap. With a 10-pixel border
                    // and a 24-pixel icon, titleX = 16 + 24 + 6 = 46.
                    titleX = titleX + IconWidth + 6;
                }
                using (System.Drawing.SolidBrush brush = new SolidBrush(CaptionForeColor))
                {
                    g.DrawString(this.Text, font, brush, new PointF(titleX, titleY));
                }
            }
        }
        public enum CaptionButtonState
        {
            Normal,
            Hot,
            Pressed,
            Disabled
        };
        /// <summary>
        /// Lays out buttons from right to left, starting at the right border. With width 570,
        /// border 10 and button width 32, close is at x 528, maximize at 495 and minimize at 462.
        /// Each rectangle is saved for hit testing. Nothing is drawn, and no rectangle changes,
        /// when ControlBox is false.
        /// </summary>
        private void DrawControlBox(Graphics g)
        {
            if (!ControlBox) return;
            ImageAttributes imgAttr = new ImageAttributes();
            imgAttr.SetWrapMode(System.Drawing.Drawing2D.WrapMode.TileFlipXY);
            int boxX = this.Width - controlBoxWidth - GetBorderWidth();
            // Centred mode uses the same border-plus-caption band as DrawTitle. For example, (40 +
            // 10 - 32) / 2 = 9.
            int boxY = ControlBoxInCenter ? (CaptionHeight + GetBorderWidth() - ControlBoxWidth) / 2 : GetBorderWidth();
            Image img = GetScaledButtonImg(CaptionButton.Close, closeState);

            closeRect = new Rectangle(boxX, boxY, ControlBoxWidth, ControlBoxWidth);
            g.DrawImage(img, closeRect, 0, 0, img.Width, img.Height, GraphicsUnit.Pixel, imgAttr);
            // GetScaledButtonImg returns a new bitmap on every call, so each one is disposed right
            // after drawing.
            img.Dispose();
            boxX -= (ControlBoxWidth + 1);
            // When maximized, the restore images replace the maximize images. Both share maxRect
            // and maxState, so hit testing and hover handling are the same for both.
            if (MaximizeBox && WindowState == FormWindowState.Maximized)
            {
                Image img2 = GetScaledButtonImg(CaptionButton.Restore, maxState);
                maxRect = new Rectangle(boxX, boxY, ControlBoxWidth, ControlBoxWidth);
                g.DrawImage(img2, maxRect, 0, 0, img2.Width, img2.Height, GraphicsUnit.Pixel, imgAttr);
                img2.Dispose();
                boxX -= (ControlBoxWidth + 1);
            }
            else if (MaximizeBox && WindowState != FormWindowState.Maximized)
            {
                Image img2 = GetScaledButtonImg(CaptionButton.Maximize, maxState);
                maxRect = new Rectangle(boxX, boxY, ControlBoxWidth, ControlBoxWidth);
                g.DrawImage(img2, maxRect, 0, 0, img2.Width, img2.Height, GraphicsUnit.Pixel, imgAttr);
                img2.Dispose();
                boxX -= (ControlBoxWidth + 1);
            }
            if (MinimizeBox)
            {
                Image img2 = GetScaledButtonImg(CaptionButton.Minimize, minState);
                minRect = new Rectangle(boxX, boxY, ControlBoxWidth, ControlBoxWidth);
                g.DrawImage(img2, minRect, 0, 0, img2.Width, img2.Height, GraphicsUnit.Pixel, imgAttr);
                img2.Dispose();
                boxX -= (ControlBoxWidth + 1);
            }
            imgAttr.Dispose();
        }
        /// <summary>
        /// Scales the chosen image to a ControlBoxWidth square, so the full-image source rectangle
        /// maps one to one onto the destination rectangle. The caller disposes the new bitmap.
        /// </summary>
        private Image GetScaledButtonImg(CaptionButton button, CaptionButtonState state)
        {
            return new Bitmap(GetCurButtonImg(button, state), ControlBoxWidth, ControlBoxWidth);
        }
        /// <summary>
        /// Normal, Hot and Pressed images come from the overridable properties. Disabled images
        /// come straight from Resource and cannot be replaced. An unmatched button or state falls
        /// back to Resource.Mini.
        /// </summary>
        private Image GetCurButtonImg(CaptionButton button, CaptionButtonState state)
        {
            switch (button)
            {
                case CaptionButton.Close:
                    switch (state)
                    {
                        case CaptionButtonState.Normal:
                            return CloseImg;
                        case CaptionButtonState.Hot:
                            return CloseHotImg;
                        case CaptionButtonState.Pressed:
                            return ClosePressedImg;
                        case CaptionButtonState.Disabled:
                            return Resource.Close_Diabled;
                    }
                    break;
                case CaptionButton.Maximize:
                    switch (state)
                    {
                        case CaptionButtonState.Normal:
                            return MaxImg;
                        case CaptionButtonState.Hot:
                            return MaxHotImg;
                        case CaptionButtonState.Pressed:
                            return MaxPressedImg;
                        case CaptionButtonState.Disabled:
                            return Resource.Max_Disabled;

                    }
                    break;

                case CaptionButton.Minimize:
                    switch (state)
                    {
                        case CaptionButtonState.Normal:
                            return MinImg;
                        case CaptionButtonState.Hot:
                            return MinHotImg;
                        case CaptionButtonState.Pressed:
                            return MinPressedImg;
                        case CaptionButtonState.Disabled:
                            return Resource.Mini_Disabled;
                    }
                    break;

                case CaptionButton.Restore:
                    switch (state)
                    {
                        case CaptionButtonState.Normal:
                            return RestoreImg;
                        case CaptionButtonState.Hot:
                            return RestoreHotImg;
                        case CaptionButtonState.Pressed:
                            return RestorePressedImg;
                        case CaptionButtonState.Disabled:
                            return Resource.Maxing_Disabled;

                    }
                    break;
            }
            return Resource.Mini;
        }
        /// <summary>
        /// The paint order matters: the border first, then the caption fill, then the title and
        /// buttons on top of it.
        /// </summary>
        protected override void OnPaint(PaintEventArgs e)
        {
            if (showBorder)
            {
                // The border is drawn inward from the edges of ClientRectangle, which is the whole
                // window because there is no system frame. The padding from SetPadding keeps child
                // controls off this band.
                ControlPaint.DrawBorder(e.Graphics, ClientRectangle, borderColor, BorderWidth, ButtonBorderStyle.Solid,
                borderColor, BorderWidth, ButtonBorderStyle.Solid, borderColor, BorderWidth, ButtonBorderStyle.Solid,
                borderColor, BorderWidth, ButtonBorderStyle.Solid);
            }
            using (SolidBrush brush = new SolidBrush(CaptionBackgroundColor))
            {
                e.Graphics.FillRectangle(brush, captionRect);
            }
            DrawTitle(e.Graphics);
            DrawControlBox(e.Graphics);
        }
        /// <summary>
        /// Adds WS_MINIMIZEBOX to the window style when MinimizeBox is set, so the system treats
        /// the borderless window as one that can be minimized.
        /// </summary>
        protected override CreateParams CreateParams
        {
            get

            {
                CreateParams cp = base.CreateParams;
                if (this.MinimizeBox)
                {
                    cp.Style = cp.Style | 0x20000;
                }
                return cp;
            }
        }
        /// <summary>
        /// Keeps captionRect matched to the new width. ResizeRedraw then repaints with it.
        /// </summary>
        protected override void OnSizeChanged(EventArgs e)
        {
            base.OnSizeChanged(e);
            SetCaptionRect();
        }
        /// <summary>
        /// Passes the current press flag, so moving over a button while the left button is held
        /// shows its pressed image.
        /// </summary>
        protected override void OnMouseMove(MouseEventArgs e)
        {
            UpdateButtonState(e.Location, isMouseDown);
            base.OnMouseMove(e);
        }
        /// <summary>
        /// Set by OnMouseDown and cleared by OnMouseUp. It lets OnMouseMove tell hover from drag.
        /// </summary>
        bool isMouseDown = false;
        protected override void OnMouseDown(MouseEventArgs e)
        {
            isMouseDown = true;
            UpdateButtonState(e.Location, true);
            base.OnMouseDown(e);
        }
        /// <summary>
        /// When OnMouseClick has just maximized, restored or minimized, the WindowState setter has
        /// already reset every button to Normal. The hover refresh is then skipped for this
        /// release, and the flag is cleared for the next one.
        /// </summary>
        protected override void OnMouseUp(MouseEventArgs e)
        {
            isMouseDown = false;
            if (!isMaxChanged)
            {
                UpdateButtonState(e.Location, false);
            }
            this.isMaxChanged = false;
            base.OnMouseUp(e);
        }
        /// <summary>
        /// The checks run in the order close, minimize, maximize, and the first match wins. The
        /// matched button becomes Hot or Pressed, the other two become Normal, and a point outside
        /// all of them resets all three. The whole form is then repainted.
        /// </summary>
        private void UpdateButtonState(Point pt, bool isMouseDown)
        {
            if (closeRect != Rectangle.Empty && closeRect.Contains(pt))
            {
                this.Cursor = Cursors.Hand;
                if (isMouseDown)
                {
                    closeState = CaptionButtonState.Pressed;
                }
                else
                {
                    closeState = CaptionButtonState.Hot;
                }
                maxState = CaptionButtonState.Normal;
                minState = CaptionButtonState.Normal;
            }
            else if (minRect != Rectangle.Empty && minRect.Contains(pt))
            {
                this.Cursor = Cursors.Hand;
                if (isMouseDown)
                {
                    minState = CaptionButtonState.Pressed;
                }
                else
                {
                    minState = CaptionButtonState.Hot;
                }
                closeState = CaptionButtonState.Normal;
                maxState = CaptionButtonState.Normal;
            }
            else if (maxRect != Rectangle.Empty && maxRect.Contains(pt))
            {
                this.Cursor = Cursors.Hand;
                if (isMouseDown)
                {
                    maxState = CaptionButtonState.Pressed;
                }
                else
                {
                    maxState = CaptionButtonState.Hot;
                }
                closeState = CaptionButtonState.Normal;
                minState = CaptionButtonState.Normal;
            }
            else
            {
                this.Cursor = Cursors.Default;
                closeState = CaptionButtonState.Normal;
                maxState = CaptionButtonState.Normal;
                minState = CaptionButtonState.Normal;
            }
            this.Invalidate();
        }

        /// <summary>
        /// Hides Form.WindowState, so only assignments through this type get the custom sizing.
        /// Maximize saves the current bounds and fills the primary screen's working area, or its
        /// full bounds when MaxToFullScreen is set. Restore puts back the saved bounds. Other
        /// states only reach the base property.
        /// </summary>
        new public FormWindowState WindowState
        {
            get { return base.WindowState; }
            set
            {
                if (!this.DesignMode)
                {
                    if (value == FormWindowState.Maximized)
                    {
                        normalSize = this.Size;
                        normalPoint = this.Location;
                        Location = MaxToFullScreen ? Screen.PrimaryScreen.Bounds.Location : Screen.PrimaryScreen.WorkingArea.Location;
                        if (MaxToFullScreen)
                        {
                            // MaximumSize is raised first, because the constructor capped it at
                            // the working area and a larger size would otherwise be clamped.
                            this.MaximumSize = Screen.PrimaryScreen.Bounds.Size;
                            this.Size = new Size(Screen.PrimaryScreen.Bounds.Width, Screen.PrimaryScreen.Bounds.Height);
                        }
                        else
                            this.Size = new Size(Screen.PrimaryScreen.WorkingArea.Width, Screen.PrimaryScreen.WorkingArea.Height);
                    }
                    else if (value == FormWindowState.Normal)
                    {
                        this.Size = normalSize;
                        this.Location = normalPoint;
                        if (MaxToFullScreen)
                            this.MaximumSize = Screen.PrimaryScreen.WorkingArea.Size;
                    }
                    // Point.Empty is the top-left corner, away from the right-aligned buttons, so
                    // this sets all three buttons back to Normal.
                    UpdateButtonState(Point.Empty, false);
                }
                base.WindowState = value;
            }
        }
        /// <summary>
        /// Captured by the WindowState setter just before maximizing, and applied when the state
        /// goes back to Normal.
        /// </summary>
        Size normalSize;
        Point normalPoint;
        /// <summary>
        /// Set by OnMouseClick when the maximize or minimize button changes the window state.
        /// OnMouseUp reads it to skip a redundant hover update.
        /// </summary>
        bool isMaxChanged = false;
        /// <summary>
        /// Button hits are handled here and are not passed to the base class. Only clicks outside
        /// the three buttons raise the MouseClick event.
        /// </summary>
        protected override void OnMouseClick(MouseEventArgs e)
        {
            this.isMaxChanged = false;
            Point pt = new Point(e.X, e.Y);
            if (closeRect != Rectangle.Empty && closeRect.Contains(pt))
            {
                this.Close();
            }
            else if (!maxRect.IsEmpty && maxRect.Contains(pt))
            {
                this.isMaxChanged = true;
                if (WindowState == FormWindowState.Maximized)
                {
                    WindowState = FormWindowState.Normal;
                }
                else
                {
                    WindowState = FormWindowState.Maximized;
                }
            }
            else if (!minRect.IsEmpty && minRect.Contains(pt))
            {
                this.isMaxChanged = true;
                WindowState = FormWindowState.Minimized;
            }
            else
            {
                base.OnMouseClick(e);
            }
        }
        /// <summary>
        /// The whole caption rectangle, including the button area, toggles between maximized and
        /// normal. This happens only when MaximizeBox is set, and such double-clicks are not passed
        /// on.
        /// </summary>
        protected override void OnMouseDoubleClick(MouseEventArgs e)
        {
            if (!captionRect.IsEmpty && captionRect.Contains(e.Location))
            {
                if (MaximizeBox)
                {
                    if (WindowState == FormWindowState.Maximized)
                    {
                        WindowState = FormWindowState.Normal;
                    }
                    else
                    {
                        WindowState = FormWindowState.Maximized;
                    }
                }
            }
            else
            {
                base.OnMouseDoubleClick(e);
            }
        }
        protected override void WndProc(ref Message m)
        {
            switch (m.Msg)
            {
                // The base class computes the default result first. When CustomResizeable is set,
                // points within 5 pixels of a client edge override it with a resize code, and
                // corners are tested before sides. For example, (3, 200) on a 570 by 366 form
                // gives HTLEFT.
                case 0x84://NCHITTEST message
                          //将默认的返回值htclient改为其他值，实现发送WM_NCHITTEST消息时所想要的效果
                    base.WndProc(ref m);
                    if (CustomResizeable)
                    {
                        /*************************
                        * 默认有以下几个等级
                        * MousePosition.X:当前鼠标位置的X坐标
                        * this.Location.X：窗体左上角相对于屏幕左上角的X距离
                        * this.Size.Width：当前窗体的宽度
                        * 则点击窗体左侧的时候有以下可能
                        *  MousePosition.X == this.Location.X
                        *  MousePosition.X > this.Location.X && MousePosition.X < this.Location.X+5
                        *  MousePosition.X >= this.Location.X + Size.Width - 5 && MousePosition.X < this.Location.X + this.Size.Width 
                        *  MousePosition.X == this.Location.X + this.Size.Width
                        *  
                        *  判断Y坐标和如上类似
                        *************************/
                        Point vPoint = new Point((short)m.LParam.ToInt64(), (short)(m.LParam.ToInt64() >> 16));
                        // The short casts sign-extend each word of LParam, so negative screen
                        // coordinates on monitors left of or above the primary one stay correct
                        // before they are converted to client coordinates.
                        vPoint = PointToClient(vPoint);
                        // 13 is HTTOPLEFT and 16 is HTBOTTOMLEFT, following the Win32 hit-test
                        // codes.
                        if (vPoint.X <= 5)
                        {
                            if (vPoint.Y <= 5)
                                m.Result = (IntPtr)13;
                            else if (vPoint.Y >= ClientSize.Height - 5)
                                m.Result = (IntPtr)16;
                            else
                                m.Result = (IntPtr)0xA; //HTLEFT
                        }
                        else if (vPoint.X >= ClientSize.Width - 5)
                        {
                            // 14 is HTTOPRIGHT and 17 is HTBOTTOMRIGHT.
                            if (vPoint.Y <= 5)
                                m.Result = (IntPtr)14;
                            else if (vPoint.Y >= ClientSize.Height - 5)
                                m.Result = (IntPtr)17;
                            else
                                m.Result = (IntPtr)11; // HTRIGHT
                        }
                        else if (vPoint.Y <= 5)
                        {
                            m.Result = (IntPtr)12;//HTTOP
                        }
                        else if (vPoint.Y >= ClientSize.Height - 5)
                        {
                            m.Result = (IntPtr)15; //HTBOTTOM
                        }
                    }
                    break;
                // WM_LBUTTONDOWN carries client coordinates. A press in the top border and the
                // CaptionHeight pixels below it across the full width, outside the three button
                // rectangles, is rewritten as WM_NCLBUTTONDOWN with HTCAPTION (2), so the system
                // moves the window. Rectangle.Empty contains no point, so buttons that have not
                // been drawn exclude nothing.
                case 0x201://鼠标左键按下的消息
                           //如果鼠标按下的位置是在标题栏内，则将此消息转换为
                           //WM_NCLBUTTONDOWN消息，（NCHittest）消息，HTCAPTION 标题条
                    {

                        Point vPoint = new Point((int)m.LParam & 0xFFFF, (int)m.LParam >> 16 & 0xFFFF);
                        // With width 570, caption 40 and border 10, this band is (0, 0, 570, 50).
                        // It covers the top border as well as the caption across the full width.
                        Rectangle vRect = new Rectangle(0, 0, Width, CaptionHeight + GetBorderWidth());
                        if (vRect.Contains(vPoint) && !minRect.Contains(vPoint) && !maxRect.Contains(vPoint) && !closeRect.Contains(vPoint))
                        {
                            m.Msg = 0xA1;
                            m.LParam = IntPtr.Zero;
                            m.WParam = new IntPtr(2);

                        }
                        // Passes on either the original button-down message or the rewritten
                        // non-client one.
                        base.WndProc(ref m);

                        break;
                    }
                default:
                    base.WndProc(ref m);
                    break;
            }

        }

        private void InitializeComponent()
        {
            this.SuspendLayout();
            // 
            // BaseForm
            // 
            this.ClientSize = new System.Drawing.Size(284, 262);
            this.Font = new System.Drawing.Font("Tahoma", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.Name = "BaseForm";
            this.ResumeLayout(false);

        }
    }
}
