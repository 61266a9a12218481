/*
 * Checks how HtmlParser and LinkFactory turn the links of one sample page into absolute addresses:
 * which tags and link forms count, and how host and folder restrictions trim them. It also checks
 * how a base tag moves relative links, and how keyword filters act on a whole address, its path or
 * its file name.
 */
using System.Collections;
using Xunit;

public class ParsingTests
{
	/// <summary>
	/// The page sits in dir/sub while the parser's start folder is dir/, so relative links resolve
	/// against dir/sub and folder restrictions against dir/.
	/// </summary>
	const string sPAGE = "http://site.test/dir/sub/page.html";
	/// <summary>
	/// The sample mixes quote styles, upper-case tags, root, parent and bare www links, a
	/// javascript opener, mailto, frame, area, pictures and a pdf.
	/// </summary>
	const string sHTML = "<html><body>\n<a href=\"a.html\">a</a> <a href='../up.html'>up</a>\n"
		+ "<a href=\"/root.html\">root</a> <A HREF=\"http://other.test/abs.html\">abs</A>\n"
		+ "<a href=\"www.other.test/dom.html\">dom</a> <a href=\"javascript:openWin('js.html')\">js</a>\n"
		+ "<a href=\"mailto:me@site.test\">mail</a> <frame src=\"frame.html\"> <area href=\"./area.html\">\n"
		+ "<img src=\"pic.jpg\"> <img src=\"../pics/up.gif\"/> <img src=\"http://cdn.test/x.png\"> <a href=\"doc.pdf\">pdf</a>\n</body></html>";

	private static string[] list(ArrayList aList)
	{
		return aList == null ? new string[0] : (string[])aList.ToArray(typeof(string));
	}

	private static HtmlParser parser(string aHtml)
	{
		TestSupport.freshSettings();
		return new HtmlParser("http://site.test/dir/", aHtml, sPAGE, new FilterManager());
	}

	[Fact]
	public void pageLinksOfEveryKindAreMadeAbsolute()
	{
		string[] pages = list(parser(sHTML).getAllPageLinks((int)LinkFactory.LinkRequirements.none));
		// The javascript opener yields its quoted file name, resolved in dir/sub, and the bare www
		// link gains an http scheme.
		foreach (string link in new string[] { "http://site.test/dir/sub/a.html", "http://site.test/dir/up.html",
			"http://site.test/root.html", "http://other.test/abs.html", "http://www.other.test/dom.html",
			"http://site.test/dir/sub/js.html", "http://site.test/dir/sub/frame.html", "http://site.test/dir/sub/area.html" })
			Assert.Contains(link, pages);
		Assert.DoesNotContain(pages, l => l.Contains("mailto") || l.Contains("javascript") || l.EndsWith(".pdf"));
		// Equal set and array sizes show that no link is listed twice.
		Assert.Equal(new System.Collections.Generic.HashSet<string>(pages).Count, pages.Length);
	}

	[Fact]
	public void restrictionNumbersBindPagesToHostOrStartFolder()
	{
		string[] host = list(parser(sHTML).getAllPageLinks((int)LinkFactory.LinkRequirements.boundToHost));
		Assert.Contains("http://site.test/root.html", host);
		Assert.DoesNotContain("http://other.test/abs.html", host);
		// Bound to the path, up.html in dir/ stays while root.html at the site root goes.
		string[] path = list(parser(sHTML).getAllPageLinks((int)LinkFactory.LinkRequirements.boundToPath));
		Assert.Contains("http://site.test/dir/up.html", path);
		Assert.DoesNotContain("http://site.test/root.html", path);
		// The static check takes a plain restriction number: with 1, a file in the start folder
		// passes, and with 0, a file on another host fails.
		Assert.True(LinkFactory.sIsLinkComplyingWithScanRestriction(1, "http://site.test/dir/x.jpg", "http://site.test/dir/index.html"));
		Assert.False(LinkFactory.sIsLinkComplyingWithScanRestriction(0, "http://other.test/x.jpg", "http://site.test/dir/index.html"));
	}

	[Fact]
	public void fileLinksOfSelectedKindsOnly()
	{
		string[] files = list(parser(sHTML).getAllImageLinks((int)LinkFactory.LinkRequirements.none));
		Assert.Contains("http://site.test/dir/sub/pic.jpg", files);
		Assert.Contains("http://site.test/dir/pics/up.gif", files);
		Assert.Contains("http://cdn.test/x.png", files);
		Assert.DoesNotContain("http://site.test/dir/sub/doc.pdf", files);
		// Picture links also obey the host restriction, which drops the cdn picture.
		Assert.DoesNotContain("http://cdn.test/x.png", list(parser(sHTML).getAllImageLinks((int)LinkFactory.LinkRequirements.boundToHost)));
	}

	[Fact]
	public void baseTagGivesTheFolderOfRelativeLinks()
	{
		// The base tag's folder, not the page's own folder, resolves b.html.
		string[] pages = list(parser("<base href=\"http://site.test/base/index.html\"><a href=\"b.html\">b</a>").getAllPageLinks(2));
		Assert.Contains("http://site.test/base/b.html", pages);
		// Backslashes count as separators, so ..\c.html climbs from dir/sub to dir/, and a
		// javascript link gives null.
		Assert.Equal("http://site.test/dir/c.html", LinkFactory.sCreateValidLink(sPAGE, "..\\c.html"));
		Assert.Null(LinkFactory.sCreateValidLink(sPAGE, "javascript:void(0)"));
	}

	[Fact]
	public void keywordFiltersOnEachFragment()
	{
		TestSupport.freshSettings();
		ArrayList start = new ArrayList(new string[] { "http://site.test/" });
		SiteScanner scanner = new SiteScanner(start, "", -1, 1, 0, 0, new FilterManager());
		string link = "http://site.test/cats/dog.jpg";
		// Each case holds a keyword, the inclusive flag, the fragment and the expected result. For
		// the test link, the path holds cats and the file name holds dog. With the flag true, a
		// keyword found in the chosen part gives false and a missing one gives true; with the flag
		// false, it is the reverse.
		object[][] cases = {
			new object[] { "cats", true, KeywordFilter.Fragment.NoFragment, false }, new object[] { "bird", true, KeywordFilter.Fragment.NoFragment, true },
			new object[] { "cats", true, KeywordFilter.Fragment.Path, false }, new object[] { "dog", true, KeywordFilter.Fragment.Path, true },
			new object[] { "dog", true, KeywordFilter.Fragment.File, false }, new object[] { "cats", true, KeywordFilter.Fragment.File, true },
			new object[] { "dog", false, KeywordFilter.Fragment.NoFragment, true }, new object[] { "dog", false, KeywordFilter.Fragment.Path, false },
			new object[] { "dog", false, KeywordFilter.Fragment.File, true } };
		foreach (object[] c in cases)
		{
			ArrayList filters = new ArrayList();
			filters.Add(new KeywordFilter((string)c[0], (bool)c[1], (KeywordFilter.Fragment)c[2]));
			// The private filter method is called by name with a list holding one filter.
			Assert.Equal((bool)c[3], (bool)TestSupport.call(scanner, "performKeywordFilteringOnLink", link, filters));
		}
	}
}
