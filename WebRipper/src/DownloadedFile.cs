/// <summary>
/// The downloaded "file".
/// </summary>
class DownloadedFile
{
	string mUrl;
	string mOriginatingWebPage;
	/// <summary>
	/// Null after construction until setDownloadDestination is called; the URL and originating page
	/// come only from the constructor and have no setters.
	/// </summary>
	string mDownloadDestination;

	public DownloadedFile( string aUrl, string aOriginatingWebPage )
	{
		mUrl = aUrl;
		mOriginatingWebPage = aOriginatingWebPage;
	}

	public string getUrl()
	{
		return mUrl;
	}
	public string getOriginatingWebPage()
	{
		return mOriginatingWebPage;
	}
	public void setDownloadDestination( string aDownloadDestination )
	{
		mDownloadDestination = aDownloadDestination;
	}
	public string getDownloadDestination()
	{
		return mDownloadDestination;
	}
}
