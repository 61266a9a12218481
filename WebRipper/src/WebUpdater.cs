/*
 * Holds an update URL, an HTTP response and a tick count.
 */
using System.Net;
using WebRipper;


class WebUpdater
{
    string mUpdateURL;

    HttpWebResponse mMyResponse;

    long mLastDownloadTicks;

}
