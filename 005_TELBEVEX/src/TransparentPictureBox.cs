/*
 * A PictureBox whose background is filled by stretching the shared Resource.BackgroundImg over the
 * control. Its window is created with the WS_EX_TRANSPARENT extended style.
 */
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace TELBEVEX
{
    [Browsable(true)]
    public class TransparentPictureBox : PictureBox
    {
        public TransparentPictureBox()
        {

        }
        protected override void OnPaintBackground(PaintEventArgs e)
        {
            if (Resource.BackgroundImg != null)
            {
                // The whole source image is scaled to the control's size. When BackgroundImg is
                // null, nothing at all is painted as background.
                e.Graphics.DrawImage(Resource.BackgroundImg, new Rectangle(0, 0, this.Width, this.Height), new Rectangle(0, 0, Resource.BackgroundImg.Width, Resource.BackgroundImg.Height), GraphicsUnit.Pixel);
            }
        }

        protected override CreateParams CreateParams
        {
            get
            {
                CreateParams cp = base.CreateParams;
                cp.ExStyle |= 0x20;
                return cp;
            }
        }
    }
}
