// Stand-in for Internet Explorer's ActiveX browser control (AxInterop.SHDocVw.AxWebBrowser), which
// cannot exist here: there is no COM. A plain Control with only what webbrowserwindow calls;
// Navigate raises BeforeNavigate2 and NavigateComplete2 with the address, so the window's own
// handlers run. It renders no page.
using System;
using System.Windows.Forms;

namespace AxInterop.SHDocVw
{
	public class DWebBrowserEvents2_BeforeNavigate2Event : EventArgs
	{
		public object uRL;
		public DWebBrowserEvents2_BeforeNavigate2Event( object aURL ) { uRL = aURL; }
	}

	public class DWebBrowserEvents2_NavigateComplete2Event : EventArgs
	{
		public object uRL;
		public DWebBrowserEvents2_NavigateComplete2Event( object aURL ) { uRL = aURL; }
	}

	public delegate void DWebBrowserEvents2_BeforeNavigate2EventHandler( object sender, DWebBrowserEvents2_BeforeNavigate2Event e );
	public delegate void DWebBrowserEvents2_NavigateComplete2EventHandler( object sender, DWebBrowserEvents2_NavigateComplete2Event e );

	public class AxWebBrowser : Control
	{
		string mLocationURL;
		string mStatusText = "";

		public event DWebBrowserEvents2_BeforeNavigate2EventHandler BeforeNavigate2;
		public event DWebBrowserEvents2_NavigateComplete2EventHandler NavigateComplete2;

		public string LocationURL { get { return mLocationURL; } }
		public string StatusText { get { return mStatusText; } }

		public void Navigate( string aURL )
		{
			if( BeforeNavigate2 != null )
				BeforeNavigate2( this, new DWebBrowserEvents2_BeforeNavigate2Event( aURL ) );
			mLocationURL = aURL;
			mStatusText = "Done";
			if( NavigateComplete2 != null )
				NavigateComplete2( this, new DWebBrowserEvents2_NavigateComplete2Event( aURL ) );
		}
	}
}
