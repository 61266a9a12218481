namespace WebRipper
{
	public partial class webbrowserwindow
	{
		public webbrowserwindow()
		{
			InitializeComponent();
		}

		#region Windows Form Designer generated code
		private void InitializeComponent()
		{
			this.mTxtAddress = new System.Windows.Forms.TextBox();
			this.mWebBrowser = new AxInterop.SHDocVw.AxWebBrowser();
			this.mStatusBar = new System.Windows.Forms.StatusBar();
			this.SuspendLayout();
			// 
			// mTxtAddress
			// 
			this.mTxtAddress.Dock = System.Windows.Forms.DockStyle.Top;
			this.mTxtAddress.Name = "mTxtAddress";
			this.mTxtAddress.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.mTxtAddress_KeyPress);
			this.mTxtAddress.Enter += new System.EventHandler(this.mTxtAddress_Enter);
			// 
			// mWebBrowser
			// 
			this.mWebBrowser.Dock = System.Windows.Forms.DockStyle.Fill;
			this.mWebBrowser.Name = "mWebBrowser";
			this.mWebBrowser.NavigateComplete2 += new AxInterop.SHDocVw.DWebBrowserEvents2_NavigateComplete2EventHandler(this.mWebBrowser_NavigateComplete2);
			this.mWebBrowser.BeforeNavigate2 += new AxInterop.SHDocVw.DWebBrowserEvents2_BeforeNavigate2EventHandler(this.mWebBrowser_BeforeNavigate2);
			// 
			// mStatusBar
			// 
			this.mStatusBar.Name = "mStatusBar";
			// 
			// webbrowserwindow
			// 
			this.ClientSize = new System.Drawing.Size(800, 600);
			this.Controls.Add(this.mWebBrowser);
			this.Controls.Add(this.mTxtAddress);
			this.Controls.Add(this.mStatusBar);
			this.Name = "webbrowserwindow";
			this.Text = "WebRipper - Web page";
			this.ResumeLayout(false);
			this.PerformLayout();
		}
		#endregion
	}
}
