// Stand-in for Internet Explorer's cookie store (wininet.dll), which this machine has not:
// GetCookieContainerForUrl answers a CookieContainer with no cookies in it.
using System;
using System.Net;

namespace Win32Wrappers
{
	public class WinInet
	{
		public static CookieContainer GetCookieContainerForUrl( Uri aUri )
		{
			return new CookieContainer();
		}
	}
}
