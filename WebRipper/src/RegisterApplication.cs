/*
 * Keeps a registration flag, false at start, and reports it through isRegistered.
 */
using System.Net;
using System.IO.Compression;
using System.Windows.Forms;
using System.Security.Cryptography;

internal class RegisterApplication
{
  private HttpWebResponse mMyResponse;
  private string mRegisterURL;
  private bool mRegistered=false;
  public bool isRegistered()
  {
    return mRegistered;
  }
}
