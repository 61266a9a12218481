/*
 * Runs HttpDownloader against a local TestSite. Text and file downloads succeed, size and picture
 * limits mark an item skipped without leaving a file, a missing address fails, and a cookie and
 * referer set on the downloader reach the server.
 */
using System.Drawing;
using System.IO;
using System.Net;
using Xunit;

public class DownloaderTests
{
	/// <summary>
	/// A null aDestination selects a text download and any other value a download to that file. The
	/// helper then polls isFinished, so each test only sees the final state.
	/// </summary>
	private static HttpDownloader download(string aUrl, string aDestination, int aMin, int aMax)
	{
		HttpDownloader downloader = new HttpDownloader(aUrl, aDestination, aMin, aMax, 10);
		if (aDestination == null)
			downloader.downloadAsText();
		else
			downloader.downloadToFile();
		TestSupport.waitFor(() => downloader.isFinished());
		return downloader;
	}

	[Fact]
	public void pageAndFileAreRead()
	{
		string folder = TestSupport.freshSettings();
		using (TestSite site = new TestSite())
		{
			site.page("/p.html", "<html>hello</html>");
			site.add("/f.bin", "application/octet-stream", new byte[3000]);
			HttpDownloader page = download(site.mAddress + "/p.html", null, -1, -1);
			Assert.True(page.isSuccessfull());
			Assert.True(page.isWebPage());
			Assert.Equal("<html>hello</html>", page.getText());

			// The file goes into a sub folder of the settings folder, so a successful download
			// also has to create that folder.
			string destination = Path.Combine(folder, "sub", "f.bin");
			HttpDownloader file = download(site.mAddress + "/f.bin", destination, -1, -1);
			Assert.True(file.isSuccessfull());
			Assert.Equal(3000, File.ReadAllBytes(destination).Length);
			Assert.Equal(100, file.getPercentRead());
		}
	}

	[Fact]
	public void sizeAndDimensionRulesSkipAndLeaveNoFile()
	{
		string folder = TestSupport.freshSettings();
		using (TestSite site = new TestSite())
		{
			site.add("/f.bin", "application/octet-stream", new byte[5000]);
			site.add("/pic.png", "image/png", TestSupport.png(10, 10));
			string destination = Path.Combine(folder, "f.bin");
			// For the 5000-byte file, a minimum of 10 skips it and so does a maximum of 2. A
			// 10-byte minimum could not skip 5000 bytes, so the limits count in a larger unit.
			// Neither skipped try may leave a file at the destination.
			Assert.True(download(site.mAddress + "/f.bin", destination, 10, -1).isSkipped());
			Assert.True(download(site.mAddress + "/f.bin", destination, -1, 2).isSkipped());
			Assert.False(File.Exists(destination));

			HttpDownloader picture = new HttpDownloader(site.mAddress + "/pic.png", Path.Combine(folder, "pic.png"), -1, -1, 10);
			// The 10 x 10 picture is below the 20 x 20 minimum, so it is skipped and the whole
			// folder must stay empty, not only the destination.
			picture.setMinimumImageRestrictions(new Size(20, 20));
			picture.setMaximumImageRestrictions(new Size(0, 0));
			picture.downloadToFile();
			TestSupport.waitFor(() => picture.isFinished());
			Assert.True(picture.isSkipped());
			Assert.Empty(Directory.GetFiles(folder));
		}
	}

	[Fact]
	public void missingAddressFails()
	{
		TestSupport.freshSettings();
		using (TestSite site = new TestSite())
		{
			HttpDownloader missing = download(site.mAddress + "/none.html", null, -1, -1);
			Assert.False(missing.isSuccessfull());
			Assert.False(missing.isHeaderRead());
		}
	}

	[Fact]
	public void cookiesAndRefererReachTheServer()
	{
		TestSupport.freshSettings();
		using (TestSite site = new TestSite())
		{
			site.page("/p.html", "<html></html>");
			CookieContainer cookies = new CookieContainer();
			cookies.Add(new Cookie("session", "abc", "/", "127.0.0.1"));
			HttpDownloader downloader = new HttpDownloader(site.mAddress + "/p.html", null, -1, -1, 10);
			downloader.setCookieContainer(cookies);
			downloader.setReferer("http://referer.test/page.html");
			downloader.downloadAsText();
			TestSupport.waitFor(() => downloader.isFinished());
			// Each recorded request is a string array. These asserts read its second entry as the
			// referer and its third as the cookies that were sent.
			string[] request = (string[])site.mRequests[0];
			Assert.Equal("http://referer.test/page.html", request[1]);
			Assert.Contains("session=abc", request[2]);
		}
	}
}
