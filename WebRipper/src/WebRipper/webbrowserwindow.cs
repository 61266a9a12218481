using System;
using System.ComponentModel;
using System.Windows.Forms;
using System.Security.Cryptography;

namespace WebRipper
{
	/// <summary>
	/// Browser window.
	/// </summary>
	public partial class webbrowserwindow : System.Windows.Forms.Form
	{
		private AxInterop.SHDocVw.AxWebBrowser mWebBrowser;
		private System.Windows.Forms.StatusBar mStatusBar;
		private System.Windows.Forms.TextBox mTxtAddress;
		private string mLastAddress;
		/// <summary> 
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components;

		public string getLastAddress()
		{
			return mLastAddress;
		}

		/// <summary>
		/// Remembers the address and navigates the browser there.
		/// </summary>
		public void navigateTo( string aAddress )
		{
			mLastAddress = aAddress;
			mWebBrowser.Navigate( aAddress );
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			// Only managed components are released when disposing. The base class always runs.
			if( disposing )
			{
				if (components != null) 
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		private void mWebBrowser_NavigateComplete2(object sender, AxInterop.SHDocVw.DWebBrowserEvents2_NavigateComplete2Event e)
		{
			// The address box is refreshed from the browser's location after each navigation, so
			// it shows where the browser actually ended up.
			mTxtAddress.Text = mWebBrowser.LocationURL;
			mStatusBar.Text = mWebBrowser.StatusText;
		}

		private void mWebBrowser_BeforeNavigate2(object sender, AxInterop.SHDocVw.DWebBrowserEvents2_BeforeNavigate2Event e)
		{
		}

		private void mTxtAddress_KeyPress( object sender, System.Windows.Forms.KeyPressEventArgs e )
		{
			// Tell the webbrowser to go to this address if the user hits the return key.
			
			if( e.KeyChar == (char)Keys.Return )
			{
				navigateTo( mTxtAddress.Text );
			}//if Enter
		}

		private void mTxtAddress_Enter(object sender, System.EventArgs e)
		{
			// Selecting the whole address on focus lets the user's typing replace it in one step.
			mTxtAddress.SelectionStart = 0;
			mTxtAddress.SelectionLength = mTxtAddress.Text.Length;
		}
	}//class
}
