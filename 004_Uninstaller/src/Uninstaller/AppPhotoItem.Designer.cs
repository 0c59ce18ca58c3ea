namespace Uninstaller
{
    partial class AppPhotoItem
    {
        /// <summary>
        /// 必需的设计器变量。
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// 清理所有正在使用的资源。
        /// </summary>
        /// <param name="disposing">如果应释放托管资源，为 true；否则为 false。</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region 组件设计器生成的代码

        private void InitializeComponent()
        {
            this.imgProduct = new WUL.Ctrls.GImage();
            this.lblProduct = new WUL.Ctrls.GLabel();
            this.lblDescription = new WUL.Ctrls.GLabel();
            this.btnOpenUrl = new WUL.Ctrls.GButton();
            ((System.ComponentModel.ISupportInitialize)(this.imgProduct)).BeginInit();
            this.SuspendLayout();
            // 
            // imgProduct
            // 
            this.imgProduct.Anchor = System.Windows.Forms.AnchorStyles.None;
            this.imgProduct.Location = new System.Drawing.Point(64, 16);
            this.imgProduct.Name = "imgProduct";
            this.imgProduct.Size = new System.Drawing.Size(40, 40);
            this.imgProduct.SizeMode = System.Windows.Forms.PictureBoxSizeMode.StretchImage;
            // 
            // lblProduct
            // 
            this.lblProduct.Anchor = System.Windows.Forms.AnchorStyles.None;
            this.lblProduct.Font = new System.Drawing.Font("Tahoma", 12F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblProduct.ForeColor = System.Drawing.Color.Black;
            this.lblProduct.Location = new System.Drawing.Point(12, 56);
            this.lblProduct.Name = "lblProduct";
            this.lblProduct.Size = new System.Drawing.Size(144, 28);
            this.lblProduct.Text = "VCU";
            this.lblProduct.TextAlign = System.Drawing.ContentAlignment.BottomCenter;
            // 
            // lblDescription
            // 
            this.lblDescription.Anchor = System.Windows.Forms.AnchorStyles.None;
            this.lblDescription.Font = new System.Drawing.Font("Tahoma", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblDescription.ForeColor = System.Drawing.Color.FromArgb(123, 0, 0, 0);
            this.lblDescription.Location = new System.Drawing.Point(12, 86);
            this.lblDescription.MaximumSize = new System.Drawing.Size(0, 50);
            this.lblDescription.Name = "lblDescription";
            this.lblDescription.Size = new System.Drawing.Size(144, 50);
            this.lblDescription.Text = "VCU";
            this.lblDescription.TextAlign = System.Drawing.ContentAlignment.TopCenter;
            // 
            // btnOpenUrl
            // 
            this.btnOpenUrl.Anchor = System.Windows.Forms.AnchorStyles.None;
            this.btnOpenUrl.BackgroundSkin = "btnNew";
            this.btnOpenUrl.GlyphSkin = "btnNext";
            this.btnOpenUrl.Location = new System.Drawing.Point(52, 93);
            this.btnOpenUrl.Name = "btnOpenUrl";
            this.btnOpenUrl.Size = new System.Drawing.Size(64, 32);
            this.btnOpenUrl.Visible = false;
            this.btnOpenUrl.Click += new System.EventHandler(this.btnOpenUrl_Click);
            // 
            // AppPhotoItem
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.BorderColor = System.Drawing.Color.FromArgb(250, 250, 250);
            this.GControls.Add(this.imgProduct);
            this.GControls.Add(this.lblProduct);
            this.GControls.Add(this.lblDescription);
            this.GControls.Add(this.btnOpenUrl);
            this.Name = "AppPhotoItem";
            this.Size = new System.Drawing.Size(168, 148);
            ((System.ComponentModel.ISupportInitialize)(this.imgProduct)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private WUL.Ctrls.GImage imgProduct;
        private WUL.Ctrls.GLabel lblProduct;
        private WUL.Ctrls.GLabel lblDescription;
        private WUL.Ctrls.GButton btnOpenUrl;
    }
}
