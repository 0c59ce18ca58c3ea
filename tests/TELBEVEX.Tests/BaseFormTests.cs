/*
 * Drives a BaseForm subclass inside the test process by calling its protected mouse handlers and
 * window procedure directly, then checks the bounds, sizes, padding and hit-test codes that
 * result. TestForm shows and paints itself on construction, because painting lays out the caption
 * buttons. It paints again after every simulated click, so the next lookup sees the current
 * layout.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using TELBEVEX;
using Xunit;

namespace Tests
{
    /// <summary>A BaseForm as the example builds it, with the mouse and hit-test entry points open.</summary>
    class TestForm : BaseForm
    {
        /// <summary>
        /// Docked to fill, so its bounds show the client area left after the form's padding.
        /// </summary>
        public readonly TransparentPictureBox Picture = new TransparentPictureBox { Dock = DockStyle.Fill };
        public bool Closed;

        public TestForm()
        {
            Text = "test";
            Icon = SystemIcons.Information;
            Controls.Add(Picture);
            // Records closure so a test can check it without touching the disposed form.
            FormClosed += (s, e) => Closed = true;
            Show();
            Paint();
        }

        /// <summary>Lets the window system and the window manager answer, then paints, which lays out the buttons.</summary>
        public new void Paint()
        {
            // Ten rounds of pumping with 20 ms pauses give the window about 200 ms to appear and
            // settle before the forced repaint.
            for (int i = 0; i < 10; i++)
            {
                Application.DoEvents();
                System.Threading.Thread.Sleep(20);
            }
            Refresh();
            Application.DoEvents();
        }

        public void ClickAt(int x, int y)
        {
            // Calls the handler directly with client coordinates; no real mouse input is involved.
            OnMouseClick(new MouseEventArgs(MouseButtons.Left, 1, x, y, 0));
            Paint();
        }

        public void DoubleClickAt(int x, int y)
        {
            OnMouseDoubleClick(new MouseEventArgs(MouseButtons.Left, 2, x, y, 0));
            Paint();
        }

        public int HitTest(int x, int y)
        {
            Point p = PointToScreen(new Point(x, y));
            // The point goes to screen coordinates and is packed with Y in the high 16 bits and X
            // in the low 16, so screen point (300, 200) becomes 200 * 65536 + 300 = 13107500.
            Message m = Message.Create(Handle, 0x84, IntPtr.Zero, (IntPtr)((p.Y << 16) | (p.X & 0xFFFF)));
            WndProc(ref m);
            // The form leaves its answer in Result.
            return (int)m.Result;
        }
    }

    public class BaseFormTests
    {
        // Buttons are 32 wide, right to left from the 10-pixel border with a 1-pixel gap.
        static int ButtonCenterX(Form f, int slot) => f.Width - 10 - 32 - slot * 33 + 16;

        [Fact]
        public void CloseButtonClosesTheForm()
        {
            var f = new TestForm();
            // Slot 1 is the button left of close; clicking it must leave the form open.
            f.ClickAt(ButtonCenterX(f, 1), 26);
            Assert.False(f.Closed);
            // Slot 0, the rightmost, closes the form.
            f.ClickAt(ButtonCenterX(f, 0), 26);
            Assert.True(f.Closed);
        }

        // The X server reports the window state only through a window manager, and none maximizes a
        // borderless window; so these check the bounds BaseForm sets, from the normal state.
        [Fact]
        public void MaxButtonAndCaptionDoubleClickMaximizeToTheWorkingArea()
        {
            var f = new TestForm();
            f.ClickAt(ButtonCenterX(f, 1), 26);
            // Maximizing puts the form at the origin with exactly the primary screen's
            // working-area size.
            Assert.Equal(new Rectangle(Point.Empty, Screen.PrimaryScreen.WorkingArea.Size), f.Bounds);
            f.Close();

            var g = new TestForm();
            // y = 200 lies below the 50-pixel top band, so the size stays at the initial 570 by
            // 366.
            g.DoubleClickAt(100, 200);
            Assert.Equal(new Size(570, 366), g.Size);
            // y = 30 lies inside the top band, so a double click there maximizes.
            g.DoubleClickAt(100, 30);
            Assert.Equal(Screen.PrimaryScreen.WorkingArea.Size, g.Size);
            g.Close();
        }

        [Fact]
        public void EdgesAndCornersGiveResizeCodes()
        {
            var f = new TestForm();
            int w = f.ClientSize.Width, h = f.ClientSize.Height;
            // Each point lies two pixels inside an edge, in the border zone, so each corner and
            // each edge midpoint gets its own code.
            Assert.Equal(13, f.HitTest(2, 2));
            Assert.Equal(16, f.HitTest(2, h - 2));
            Assert.Equal(10, f.HitTest(2, h / 2));
            Assert.Equal(14, f.HitTest(w - 2, 2));
            Assert.Equal(17, f.HitTest(w - 2, h - 2));
            Assert.Equal(11, f.HitTest(w - 2, h / 2));
            Assert.Equal(12, f.HitTest(w / 2, 2));
            Assert.Equal(15, f.HitTest(w / 2, h - 2));
            // The center is away from every edge, so it must not get the top-edge code.
            Assert.NotEqual(12, f.HitTest(w / 2, h / 2));
            f.Close();
        }

        [Fact]
        public void PaddingKeepsChildrenClearOfCaptionAndBorder()
        {
            var f = new TestForm();
            // The cast reads Control.Padding even if BaseForm declares its own Padding member; 50
            // on top leaves room for the caption and 10 elsewhere for the border.
            Assert.Equal(new Padding(10, 50, 10, 10), ((Control)f).Padding);
            // The fill-docked picture sits inside that padding, so width shrinks by 10 + 10 = 20
            // and height by 50 + 10 = 60.
            Assert.Equal(new Rectangle(10, 50, f.ClientSize.Width - 20, f.ClientSize.Height - 60), f.Picture.Bounds);
            f.Close();
        }

        [Fact]
        public void TransparentPictureBoxPaintsTheBackgroundImageOverItsWholeArea()
        {
            // BackColor is blue, yet the sampled pixels must be the gray placeholder, so the
            // placeholder covers the box whatever its back color.
            var box = new TransparentPictureBox { Size = new Size(120, 80), BackColor = Color.Blue };
            using (var bmp = new Bitmap(120, 80))
            {
                box.DrawToBitmap(bmp, new Rectangle(0, 0, 120, 80));
                Color placeholder = Color.FromArgb(0xC8, 0xC8, 0xC8);
                // Pixels near opposite corners of the 120 by 80 box show that the image spans the
                // whole area.
                Assert.Equal(placeholder.ToArgb(), bmp.GetPixel(5, 5).ToArgb());
                Assert.Equal(placeholder.ToArgb(), bmp.GetPixel(114, 74).ToArgb());
            }
        }
    }
}
