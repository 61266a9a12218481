/*
 * Runs a site scanner against a small local site and checks which pages and file links each limit
 * lets through. Each scan is started on fresh settings and waited on until its finished event
 * fires, while the message loop keeps running. The test site links to a second host name for the
 * same listener, so off-host links can be told apart. One test switches on the new scanner through
 * a private setting and sets it back afterwards.
 */
using System;
using System.Collections;
using System.Threading;
using Xunit;

public class ScannerTests
{
	/// <summary>
	/// Three levels under index.html, a folder /sub/, and links to another host (localhost).
	/// </summary>
	private static TestSite threeLevelSite()
	{
		TestSite site = new TestSite();
		// Same listener under another host name, so the scanner treats these links as belonging to
		// a different site.
		string other = site.mAddress.Replace("127.0.0.1", "localhost");
		site.page("/index.html", "<a href=\"l1a.html\">a</a><a href=\"sub/l1c.html\">c</a><a href=\"" + other + "/x.html\">x</a>"
			+ "<img src=\"img/a.png\"><img src=\"" + other + "/y.png\">");
		site.page("/l1a.html", "<a href=\"l2.html\">2</a><img src=\"img/b.png\">");
		site.page("/sub/l1c.html", "<a href=\"deep.html\">d</a><a href=\"../l1a.html\">a</a>");
		site.page("/sub/deep.html", "<img src=\"../img/d.png\">");
		site.page("/l2.html", "<a href=\"l3.html\">3</a><img src=\"img/c.png\">");
		site.page("/l3.html", "<img src=\"img/e.png\">");
		return site;
	}

	/// <summary>
	/// aLevels and aMaxPages use -1 for no limit in these tests; aPages and aFiles are passed
	/// through as they stand.
	/// </summary>
	private static SiteScanner scan(TestSite aSite, string aStart, int aMaxPages, int aLevels, int aPages, int aFiles)
	{
		TestSupport.freshSettings();
		SiteScanner scanner = new SiteScanner(new ArrayList(new string[] { aSite.mAddress + aStart }), "", aMaxPages, aLevels, aPages, aFiles, new FilterManager());
		bool finished = false;
		scanner.addOnScannerFinished((s, e) => finished = true);
		scanner.start();
		// Waits up to 30 seconds and throws TimeoutException if the finished event never arrives.
		TestSupport.waitFor(() => finished);
		return scanner;
	}

	private static string[] paths(TestSite aSite, ArrayList aLinks)
	{
		// Strips the site address, so local links become paths such as "/l1a.html" while localhost
		// links keep their full address; sorting removes any dependence on the order of discovery.
		string[] paths = Array.ConvertAll(aLinks.ToArray(), l => ((string)l).Replace(aSite.mAddress, ""));
		Array.Sort(paths);
		return paths;
	}

	[Fact]
	public void levelLimitAndFileLinksWithTheirReferrer()
	{
		using (TestSite site = threeLevelSite())
		{
			// One level below index.html reaches only l1a.html and sub/l1c.html; l2.html lies two
			// levels down, so c.png on it must stay unfound.
			SiteScanner scanner = scan(site, "/index.html", -1, 1, 0, 2);
			Assert.Equal(new string[] { "/index.html", "/l1a.html", "/sub/l1c.html" }, paths(site, scanner.getSubPageList()));
			Assert.Equal(3, scanner.getPagesScanned());
			string[] files = paths(site, scanner.getFileLinkList());
			Assert.Contains("/img/b.png", files);
			Assert.Contains(site.mAddress.Replace("127.0.0.1", "localhost") + "/y.png", files);
			Assert.DoesNotContain("/img/c.png", files);
			// b.png is only linked from l1a.html, so that page must be recorded as its referrer.
			Assert.Equal(site.mAddress + "/l1a.html", scanner.getReferrer(site.mAddress + "/img/b.png"));

			// With no level limit and a file setting of 0, the scan reaches e.png on l3.html,
			// three levels down, but the off-host y.png is expected to be left out.
			SiteScanner all = scan(site, "/index.html", -1, -1, 0, 0);
			Assert.Contains("/img/e.png", paths(site, all.getFileLinkList()));
			Assert.DoesNotContain(site.mAddress.Replace("127.0.0.1", "localhost") + "/y.png", paths(site, all.getFileLinkList()));
			Assert.Equal(all.getSubPageList().Count, all.getPagesScanned());
		}
	}

	[Fact]
	public void pageLimitAndPathRestriction()
	{
		using (TestSite site = threeLevelSite())
		{
			// A limit of 2 pages stops the scan after two pages even though the site has six.
			SiteScanner limited = scan(site, "/index.html", 2, -1, 0, 2);
			Assert.Equal(2, limited.getPagesScanned());

			// Starting in /sub/ with a page setting of 1 keeps the scan inside that folder:
			// deep.html is followed but ../l1a.html is not. With a file setting of 1 no file link
			// is kept, while 2 admits d.png, which lies outside /sub/.
			SiteScanner path = scan(site, "/sub/l1c.html", -1, -1, 1, 1);
			Assert.Equal(new string[] { "/sub/deep.html", "/sub/l1c.html" }, paths(site, path.getSubPageList()));
			Assert.Empty(path.getFileLinkList());
			Assert.Contains("/img/d.png", paths(site, scan(site, "/sub/l1c.html", -1, -1, 1, 2).getFileLinkList()));
		}
	}

	[Fact]
	public void newScannerFindsTheSameLinks()
	{
		useNewScanner(true);
		try
		{
			using (TestSite site = threeLevelSite())
			{
				SiteScanner scanner = scan(site, "/index.html", -1, 1, 0, 0);
				Assert.Equal(new string[] { "/index.html", "/l1a.html", "/sub/l1c.html" }, paths(site, scanner.getSubPageList()));
				Assert.Contains("/img/b.png", paths(site, scanner.getFileLinkList()));
				Assert.Equal(site.mAddress + "/l1a.html", scanner.getReferrer(site.mAddress + "/img/b.png"));
			}
		}
		finally
		{
			useNewScanner(false);
		}
	}

	[Fact]
	public void cancelEndsTheScanWithItsFinishedEvent()
	{
		using (TestSite site = threeLevelSite())
		{
			// Each request now takes three seconds, and the site answers one request at a time.
			site.mDelay = 3000;
			TestSupport.freshSettings();
			int threads = ConfigurationManager.get().getMaximumScannerThreads();
			// With one scanner thread, only the first start page is fetched while the other two
			// wait.
			ConfigurationManager.get().setMaximumScannerThreads(1);
			try
			{
				// Cancelled while two of the three start pages still wait for their turn.
				SiteScanner scanner = new SiteScanner(new ArrayList(new string[] { site.mAddress + "/index.html", site.mAddress + "/l2.html", site.mAddress + "/l3.html" }), "", -1, -1, 0, 0, new FilterManager());
				bool finished = false;
				scanner.addOnScannerFinished((s, e) => finished = true);
				scanner.start();
				// Waits until a download is actually running, so the cancel hits a scan that is
				// under way.
				TestSupport.waitFor(() => scanner.getCurrentDownloads() != null && scanner.getCurrentDownloads().Count > 0);
				scanner.cancel();
				TestSupport.waitFor(() => finished);
				// All three start pages count as found links even though two were never fetched.
				Assert.Equal(3, scanner.getPageLinksFound());
			}
			finally
			{
				ConfigurationManager.get().setMaximumScannerThreads(threads);
			}
		}
	}

	/// <summary>
	/// Sets the new-scanner setting, which only the settings file holds.
	/// </summary>
	private static void useNewScanner(bool aUse)
	{
		// Changes the shared instance, so the setting holds for every scanner made afterwards
		// until it is set back.
		typeof(ConfigurationManager).GetField("mUseNewScanner", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).SetValue(ConfigurationManager.get(), aUse);
	}
}
