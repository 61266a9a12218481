using System;
using System.Collections;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Text;
using System.Threading;
using System.Windows.Forms;

[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Helpers of the tests: fresh folders, pictures, waiting while the window's messages run, and
/// reaching a form's private controls.
/// </summary>
internal static class TestSupport
{
	public static string tempFolder()
	{
		string folder = Path.Combine(Path.GetTempPath(), "wr" + Guid.NewGuid().ToString("N"));
		Directory.CreateDirectory(folder);
		return folder;
	}

	/// <summary>
	/// Fresh download folder and the shipped filter file; jobs of earlier tests are not loaded.
	/// </summary>
	public static string freshSettings()
	{
		string folder = tempFolder();
		ConfigurationManager.get().setDownloadFolder(folder);
		FilterManager.sFilterFile = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "filters.xml");
		File.Delete(Path.Combine(ConfigurationManager.get().getSettingsFolder(), "jobs.xml"));
		return folder;
	}

	/// <summary>
	/// Disposes the main window. A window with jobs ends the program through Application.Exit, whose
	/// quit message is taken here so that it does not end a later dialog at once.
	/// </summary>
	public static void close(Form aWindow)
	{
		aWindow.Dispose();
		Application.DoEvents();
		File.Delete(Path.Combine(ConfigurationManager.get().getSettingsFolder(), "jobs.xml"));
	}

	/// <summary>
	/// The job's definition as the jobs file holds it.
	/// </summary>
	public static string definition(WebRipperJob aJob)
	{
		System.Xml.XmlDocument document = new System.Xml.XmlDocument();
		System.Xml.XmlElement element = (System.Xml.XmlElement)document.AppendChild(document.CreateElement("job"));
		aJob.save(element);
		return element.OuterXml;
	}

	public static byte[] png(int aWidth, int aHeight)
	{
		using (Bitmap bitmap = new Bitmap(aWidth, aHeight))
		using (MemoryStream stream = new MemoryStream())
		{
			bitmap.Save(stream, ImageFormat.Png);
			return stream.ToArray();
		}
	}

	public static void waitFor(Func<bool> aCondition)
	{
		DateTime end = DateTime.Now.AddSeconds(30);
		while (!aCondition())
		{
			if (DateTime.Now > end)
				throw new TimeoutException();
			Application.DoEvents();
			Thread.Sleep(20);
		}
	}

	public static T get<T>(object aObject, string aName)
	{
		return (T)aObject.GetType().GetField(aName, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(aObject);
	}

	public static object call(object aObject, string aName, params object[] aArguments)
	{
		return aObject.GetType().GetMethod(aName, BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.Public).Invoke(aObject, aArguments);
	}
}

/// <summary>
/// A web site on 127.0.0.1 for one test; it records each request's path, referer and cookies.
/// </summary>
internal class TestSite : IDisposable
{
	private HttpListener mListener = new HttpListener();
	private Hashtable mFiles = Hashtable.Synchronized(new Hashtable());
	public ArrayList mRequests = ArrayList.Synchronized(new ArrayList());
	public string mAddress;
	public int mDelay;

	public TestSite()
	{
		TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
		probe.Start();
		mAddress = "http://127.0.0.1:" + ((IPEndPoint)probe.LocalEndpoint).Port;
		probe.Stop();
		mListener.Prefixes.Add(mAddress + "/");
		mListener.Start();
		Thread thread = new Thread(serve);
		thread.IsBackground = true;
		thread.Start();
	}

	public void add(string aPath, string aType, byte[] aData)
	{
		mFiles[aPath] = new object[] { aType, aData };
	}

	public void page(string aPath, string aHtml)
	{
		add(aPath, "text/html", Encoding.UTF8.GetBytes(aHtml));
	}

	public bool wasRequested(string aPath)
	{
		return mRequests.ToArray().Length > 0 && Array.Exists(mRequests.ToArray(), r => ((string[])r)[0] == aPath);
	}

	private void serve()
	{
		while (mListener.IsListening)
		{
			HttpListenerContext context;
			try { context = mListener.GetContext(); } catch (Exception) { return; }
			mRequests.Add(new string[] { context.Request.Url.AbsolutePath, context.Request.Headers["Referer"], context.Request.Headers["Cookie"] });
			object[] file = (object[])mFiles[context.Request.Url.AbsolutePath];
			Thread.Sleep(mDelay);
			try
			{
				if (file == null)
					context.Response.StatusCode = 404;
				else
				{
					context.Response.ContentType = (string)file[0];
					byte[] data = (byte[])file[1];
					context.Response.ContentLength64 = data.Length;
					context.Response.OutputStream.Write(data, 0, data.Length);
				}
				context.Response.Close();
			}
			catch (Exception) { }
		}
	}

	public void Dispose()
	{
		mListener.Close();
	}
}
