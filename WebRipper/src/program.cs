/*
 * Shows a splash screen, applies settings, builds the filter manager and main window while
 * updating the splash status text, then runs the window; DownloadItem pairs an address with a
 * downloaded flag.
 */
using System.Windows.Forms;
using System.Net.Sockets;

internal class DownloadItem
{
	private string mAddress;
	/// <summary>
	/// Stays false until setDownloaded is called, because the constructor only sets the address.
	/// </summary>
	private bool mDownloaded;

	public DownloadItem(string aAddress)
	{
		mAddress = aAddress;
	}

	public string getAddress() {return mAddress;}
	public void setDownloaded(bool aDownloaded){mDownloaded = aDownloaded;}
	public bool getDownloaded() {return mDownloaded;}
}

/// <summary>
/// The program's start.
/// </summary>
internal class Program
{
	/// <summary>
	/// Windows Forms needs a single-threaded apartment on the UI thread.
	/// </summary>
	[System.STAThread]
	static void Main()
	{
		// Shown first so the status text can report each loading step in createMainWindow.
		WebRipper.Splash.showSplash();
		Application.Run(createMainWindow());
	}

	/// <summary>
	/// Loads the settings and the filters and creates the main window, reporting on the splash.
	/// </summary>
	internal static WebRipper.WebRipperMainWindow createMainWindow()
	{
		WebRipper.Splash.setStatusText("Loading settings...");
		// Runs before any filter or window object is created.
		ConfigurationManager.get().applySettings();
		WebRipper.Splash.setStatusText("Loading filters...");
		FilterManager filterManager = new FilterManager();
		WebRipper.Splash.setStatusText("Loading jobs...");
		WebRipper.WebRipperMainWindow window = new WebRipper.WebRipperMainWindow();
		window.setFilters(filterManager);
		window.setSplashScreen(WebRipper.Splash.showSplash());
		return window;
	}
}
