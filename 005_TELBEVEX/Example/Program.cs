using System;
using System.Drawing;
using System.Windows.Forms;
using TELBEVEX;

namespace TELBEVEX.Example
{
    /// <summary>A BaseForm window with a title and icon, holding a TransparentPictureBox.</summary>
    class ExampleForm : BaseForm
    {
        public ExampleForm()
        {
            Text = "TELBEVEX example";
            Icon = SystemIcons.Information;
            Controls.Add(new TransparentPictureBox { Dock = DockStyle.Fill });
        }

        /// <summary>
        /// Windows Forms needs the UI thread to be a single-threaded apartment.
        /// </summary>
        [STAThread]
        static void Main()
        {
            // Must run before any window is created.
            Application.EnableVisualStyles();
            Application.Run(new ExampleForm());
        }
    }
}
