using System.Windows.Forms;
using System.Net.Sockets;

/// <summary>
/// One queued address plus a flag recording whether it has already been fetched.
/// </summary>
internal class DownloadItem
{
	private string mAddress;
	/// <summary>
	/// Starts false, so a new item always counts as not yet downloaded.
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
