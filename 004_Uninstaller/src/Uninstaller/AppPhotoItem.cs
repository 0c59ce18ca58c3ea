/*
 * Shows one recommended app as a card with its icon, name and description, and opens the app's
 * page when its button is clicked. The data constructor chains to the parameterless one, so the
 * controls exist before InitUI fills them from the AppItem. Hovering swaps the description for the
 * open button and switches the background skin, and leaving restores them. A click records a usage
 * event whose label is a one-line JSON object built from the item and the source page type.
 */
using System;
using System.IO;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

using Newtonsoft.Json.Linq;
using WUL.Ctrls;
using PublicUtils;
using ZALRELIN.UI.DataCollectUtil;

namespace Uninstaller
{
    [ToolboxItem(true)]
    public partial class AppPhotoItem : GPhotoListItem
    {
        private AppItem appItemData;
        private RemoteConfigs configs;
        private String source;
        public AppPhotoItem()
        {
            InitializeComponent();
            CommonFunction.ResetContainerFont(this, AppConsts.Language3);
        }

        public AppPhotoItem(AppItem item, RemoteConfigs configs, String source):this()
        {
            this.appItemData = item;
            this.configs = configs;
            this.source = source;
            this.InitUI();
        }

        private void InitUI()
        {
            // QueryImageFile returns the local copy downloaded for this URL, or an empty string if
            // that download has not finished. In the empty case File.Exists is false and the icon
            // is loaded from the URL.
            var path = configs.QueryImageFile(appItemData.IconUrl);
           
            try
            {
                if (File.Exists(path))
                {
                    imgProduct.Load(path);
                }
                else
                {
                    imgProduct.Load(appItemData.IconUrl);
                }
            }
            catch
            {
                // If the local file cannot be loaded, the URL is tried once. If that also fails,
                // the image stays empty.
                try
                {
                    imgProduct.Load(appItemData.IconUrl);
                }
                catch
                {

                }
            }

            lblProduct.Text = appItemData.Name;
            lblDescription.Text = appItemData.Description;
            // These values match the not-hovered state that OnMouseLeave sets again.
            this.BackgroundSkin = "imgPhotoCard_normal";
            lblProduct.ForeColor = Color.FromArgb(0, 0, 0);
            lblDescription.ForeColor = Color.FromArgb(123, 0, 0, 0);
        }

        protected override void OnMouseEnter(EventArgs e)
        {
            base.OnMouseEnter(e);

            lblDescription.Hide();
            btnOpenUrl.Show();
            this.BackgroundSkin = "imgPhotoCard";
        }

        protected override void OnMouseLeave(EventArgs e)
        {
            base.OnMouseLeave(e);

            lblDescription.Show();
            btnOpenUrl.Hide();
            this.BackgroundSkin = "imgPhotoCard_normal";
        }

        private void btnOpenUrl_Click(object sender, EventArgs e)
        {

            CommonFunction.OpenUrl(this.appItemData.Url, true);
            JObject obj = new JObject();
            obj["Clickurl"] = this.appItemData.Url;
            // pid is stored as a string, so the label reads like {"Clickurl": ..., "pid": "12",
            // "pagetype": ...}.
            obj["pid"] = this.appItemData.Pid.ToString();
            obj["pagetype"] = source;
            // JObject.ToString writes indented JSON. Removing the CRLF breaks keeps the label on
            // one line, though the indentation spaces remain.
            string clickUrl = obj.ToString().Replace("\r\n", "");
            UserDataCollectHelper.Instance.CollectUserExpData("DoUninstall", "ReCommend", clickUrl, 0);
        }
    }
}
