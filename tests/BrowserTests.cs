/*
 * Drives the browser window through navigateTo and through an Enter key press in its address box,
 * and checks that each one leaves both the window's last address and the box text at the new
 * address.
 */
using System.Windows.Forms;
using Xunit;

public class BrowserTests
{
	[Fact]
	public void navigateToAndEnterInTheAddressBox()
	{
		WebRipper.webbrowserwindow browser = new WebRipper.webbrowserwindow();
		browser.Show();
		TextBox address = TestSupport.get<TextBox>(browser, "mTxtAddress");
		browser.navigateTo("http://site.test/a.html");
		Assert.Equal("http://site.test/a.html", browser.getLastAddress());
		Assert.Equal("http://site.test/a.html", address.Text);

		address.Text = "http://site.test/b.html";
		TestSupport.call(browser, "mTxtAddress_KeyPress", address, new KeyPressEventArgs('\r'));
		Assert.Equal("http://site.test/b.html", browser.getLastAddress());
		Assert.Equal("http://site.test/b.html", address.Text);
		browser.Close();
	}
}
