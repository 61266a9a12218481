/*
 * Drives the main window with a real picture job against a local site: selecting and deselecting
 * the job, the picture preview and its context menu, the job menu, emptying the download folder,
 * safe search and autosave. Private controls and handlers are reached through reflection, and each
 * window is closed through TestSupport.close so that its quit message does not end a later window.
 * One test works on the image box alone and checks that it disposes each scaled copy it replaces.
 */
using System;
using System.Collections;
using System.IO;
using System.Windows.Forms;
using Xunit;

public class WindowTests
{
	/// <summary>
	/// The main window, shown, with a finished picture job selected on the Pictures tab.
	/// </summary>
	private static WebRipper.WebRipperMainWindow windowWithJob(TestSite aSite, out WebRipperJob aJob)
	{
		TestSupport.freshSettings();
		// Two pictures of different sizes, so the picture list ends up with two items.
		aSite.page("/index.html", "<img src=\"a.png\"><img src=\"b.png\">");
		aSite.add("/a.png", "image/png", TestSupport.png(10, 10));
		aSite.add("/b.png", "image/png", TestSupport.png(12, 12));
		// The window is shown so that tab selection and list updates actually run.
		WebRipper.WebRipperMainWindow window = Program.createMainWindow();
		window.Show();
		WebRipperJob job = new WebRipperJob("window", new ArrayList(new string[] { aSite.mAddress + "/index.html" }), -1, -1, 0, 0, new FilterManager(), -1, -1);
		TestSupport.get<JobControl>(window, "mJobControl").addJob(job);
		ListView jobList = TestSupport.get<ListView>(window, "mLstJobList");
		jobList.Items.Add(job);
		job.Selected = true;
		TabControl tabs = TestSupport.get<TabControl>(window, "mTabControlJob");
		tabs.SelectedTab = TestSupport.get<TabPage>(window, "mTabSpider");
		// Slows each request to half a second, long enough for the spider tab to show index.html
		// while it is being fetched.
		aSite.mDelay = 500;
		ListView spider = TestSupport.get<ListView>(window, "mSpiderList");
		TestSupport.waitFor(() => spider.Items.Count == 1 && spider.Items[0].Text == aSite.mAddress + "/index.html");
		aSite.mDelay = 0;
		tabs.SelectedTab = TestSupport.get<TabPage>(window, "mTabPictures");
		// Waits for the job to finish, for its download threads to end and for both pictures to be
		// listed.
		TestSupport.waitFor(() => job.isJobFinished() && job.getDownloadThreadCount() == 0 && TestSupport.get<ListView>(window, "mPictureList").Items.Count == 2);
		aJob = job;
		return window;
	}

	[Fact]
	public void selectedJobFillsTheTabsStatusAndPreview()
	{
		using (TestSite site = new TestSite())
		{
			WebRipperJob job;
			WebRipper.WebRipperMainWindow window = windowWithJob(site, out job);
			Assert.Equal("window", TestSupport.get<Label>(window, "mLblSelectedJobName").Text);
			// The preview is expected to catch up with the last downloaded picture.
			TestSupport.waitFor(() => TestSupport.get<string>(window, "mLastPreviewPic") == job.getLastDownloadedPictureFileName());
			Assert.Equal("2", job.SubItems[8].Text);
			StatusBarPanel total = TestSupport.get<StatusBarPanel>(window, "mTotalMbDownloaded");
			// The status panel shows megabytes as kilobytes times 0.001; only its first word is
			// parsed and compared to two decimal places.
			Assert.Equal(job.getTotalDownloadedKB() * 0.001f, float.Parse(total.Text.Split(' ')[0]), 2);

			TabControl tabs = TestSupport.get<TabControl>(window, "mTabControlJob");
			tabs.SelectedTab = TestSupport.get<TabPage>(window, "mTabSpider");
			job.Selected = false;
			// Deselecting the job must clear the selected job and empty the picture list.
			TestSupport.waitFor(() => TestSupport.get<WebRipperJob>(window, "mSelectedJob") == null);
			Assert.Empty(TestSupport.get<ListView>(window, "mPictureList").Items);

			// The job menu offers deleting the files once the finished job is selected again.
			MenuItem remove = TestSupport.get<MenuItem>(window, "mItemRemoveDownloadedFiles");
			// With no job selected the remove item is expected to be disabled.
			TestSupport.call(window, "mItemMenu_Popup", null, null);
			Assert.False(remove.Enabled);
			job.Selected = true;
			TestSupport.waitFor(() => TestSupport.get<WebRipperJob>(window, "mSelectedJob") == job);
			TestSupport.call(window, "mItemMenu_Popup", null, null);
			Assert.True(remove.Enabled);
			TestSupport.call(window, "mItemRemoveDownloadedFiles_Click", null, null);
			// Removing the downloaded files deletes the whole job folder.
			Assert.False(Directory.Exists(job.getJobDirectory()));
			TestSupport.close(window);
		}
	}

	[Fact]
	public void pictureMenuDeletesAndOpensTheOriginatingPage()
	{
		using (TestSite site = new TestSite())
		{
			WebRipperJob job;
			WebRipper.WebRipperMainWindow window = windowWithJob(site, out job);
			ListView pictures = TestSupport.get<ListView>(window, "mPictureList");
			TestSupport.waitFor(() => TestSupport.get<string>(window, "mLastPreviewPic") == job.getLastDownloadedPictureFileName());
			// Picks whichever picture is not the last downloaded one: if item 0's Tag holds the
			// last file name, older is 1, otherwise 0.
			int older = (string)pictures.Items[0].Tag == job.getLastDownloadedPictureFileName() ? 1 : 0;
			pictures.Items[older].Selected = true;
			// Half a second of pumped messages gives the preview time to switch to the newly
			// selected picture.
			DateTime ticks = DateTime.Now.AddMilliseconds(500);
			TestSupport.waitFor(() => DateTime.Now > ticks);
			Assert.Equal(pictures.Items[older].Tag, TestSupport.get<string>(window, "mLastPreviewPic"));
			pictures.Items[older].Selected = false;
			pictures.Items[0].Selected = true;
			TestSupport.call(window, "mMnuItemOpenOriginatingWebPage_Click", null, null);
			WebRipper.webbrowserwindow browser = null;
			// The browser window is looked up among the open forms, since the handler returns
			// nothing.
			foreach (Form form in Application.OpenForms)
				if (form is WebRipper.webbrowserwindow)
					browser = (WebRipper.webbrowserwindow)form;
			Assert.Equal(site.mAddress + "/index.html", browser.getLastAddress());
			browser.Close();

			string file = (string)pictures.Items[0].Tag;
			TestSupport.call(window, "mMnuDelete_Click", null, null);
			Assert.False(File.Exists(file));
			// Deleting the selected picture removes its file and its list item, leaving one.
			Assert.Single(pictures.Items);
			TestSupport.close(window);
		}
	}

	[Fact]
	public void previewDisposesEachScaledCopyItReplaces()
	{
		// No window is needed; the image box is tested on its own.
		using (WebRipperControls.SSImageBox box = new WebRipperControls.SSImageBox())
		using (System.Drawing.Bitmap original = new System.Drawing.Bitmap(400, 300))
		{
			box.Size = new System.Drawing.Size(100, 100);
			box.setImage(original);
			System.Drawing.Image scaled = box.Image;
			box.Size = new System.Drawing.Size(80, 80);
			// Resizing is expected to dispose the earlier scaled copy, and reading the size of a
			// disposed image throws ArgumentException.
			Assert.Throws<ArgumentException>(() => scaled.Width);
			scaled = box.Image;
			box.setImage(original);
			Assert.Throws<ArgumentException>(() => scaled.Width);
			// The 400-pixel-wide original is expected to be scaled to 80 pixels wide to fit the 80
			// by 80 box.
			Assert.Equal(80, box.Image.Width);
		}
	}

	[Fact]
	public void emptyDownloadFolderAndSafeSearch()
	{
		string folder = TestSupport.freshSettings();
		// Both a nested folder and a loose file, so emptying must remove folders as well as files.
		Directory.CreateDirectory(Path.Combine(folder, "job", "sub"));
		File.WriteAllText(Path.Combine(folder, "job", "sub", "a.jpg"), "a");
		File.WriteAllText(Path.Combine(folder, "b.jpg"), "b");
		WebRipper.WebRipperMainWindow window = Program.createMainWindow();
		TestSupport.call(window, "mnuEmptyDownloadFolder_Click", null, null);
		Assert.Empty(Directory.GetFileSystemEntries(folder));

		bool safe = ConfigurationManager.get().getSafeSearchEnabled();
		// Toggling twice must flip the setting and the menu check mark, then bring the setting
		// back to its starting value.
		TestSupport.call(window, "mnuSafeSearch_Click", null, null);
		Assert.Equal(!safe, ConfigurationManager.get().getSafeSearchEnabled());
		Assert.Equal(!safe, TestSupport.get<MenuItem>(window, "mnuSafeSearch").Checked);
		TestSupport.call(window, "mnuSafeSearch_Click", null, null);
		Assert.Equal(safe, ConfigurationManager.get().getSafeSearchEnabled());
		TestSupport.close(window);
	}

	[Fact]
	public void autosaveAfterItsIntervalAndExitSavesOnce()
	{
		TestSupport.freshSettings();
		string jobs = Path.Combine(ConfigurationManager.get().getSettingsFolder(), "jobs.xml");
		WebRipper.WebRipperMainWindow window = Program.createMainWindow();
		ConfigurationManager.get().setAutoSaveEnabled(true);
		try
		{
			// With the last save just now, the interval has not passed, so no jobs file may
			// appear.
			typeof(WebRipper.WebRipperMainWindow).GetField("lastSaveTime", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).SetValue(window, DateTime.Now);
			TestSupport.call(window, "performAutoSave");
			Assert.False(File.Exists(jobs));
			// Moving the last save back by exactly one interval makes the autosave due.
			typeof(WebRipper.WebRipperMainWindow).GetField("lastSaveTime", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).SetValue(window, DateTime.Now.AddMinutes(-ConfigurationManager.get().getAutoSaveIntervalMinutes()));
			TestSupport.call(window, "performAutoSave");
			Assert.True(File.Exists(jobs));
		}
		finally
		{
			// Autosave is switched off again so it does not act in later tests.
			ConfigurationManager.get().setAutoSaveEnabled(false);
		}

		File.Delete(jobs);
		string settings = Path.Combine(ConfigurationManager.get().getSettingsFolder(), "settings.xml");
		File.Delete(settings);
		// With both files deleted, exit must write the jobs file and the settings file again.
		TestSupport.call(window, "mMnuExit_Click", null, null);
		Assert.True(File.Exists(jobs));
		Assert.True(File.Exists(settings));
		File.Delete(jobs);
		// A second exit must not write the jobs file again.
		TestSupport.call(window, "mMnuExit_Click", null, null);
		Assert.False(File.Exists(jobs));
		TestSupport.close(window);
	}
}
