/*
 * Drives NewJobDialog as a user would, setting its controls by name and calling its handlers, then
 * checks the job it yields. A targeted job brings every field into the main window's job list, and
 * an empty address is refused. A dropped address fills a new dialog, and a search job builds its
 * address from the words and the safe-search setting.
 */
using System;
using System.Collections;
using System.IO;
using System.Windows.Forms;
using System.Xml;
using Xunit;

public class NewJobTests
{
	/// <summary>
	/// Runs aAction on the first NewJobDialog that opens while aOpen runs.
	/// </summary>
	private static void withDialog(Action aOpen, Action<WebRipper.NewJobDialog> aAction)
	{
		Timer timer = new Timer();
		timer.Interval = 50;
		timer.Tick += (s, e) => {
			foreach (Form form in Application.OpenForms)
				if (form is WebRipper.NewJobDialog && form.Visible)
				{
					timer.Stop();
					aAction((WebRipper.NewJobDialog)form);
					return;
				}
		};
		timer.Start();
		aOpen();
		timer.Dispose();
	}

	private static void set<T>(object aDialog, string aName, Action<T> aSet)
	{
		aSet(TestSupport.get<T>(aDialog, aName));
	}

	[Fact]
	public void targetedJobCarriesEveryValueIntoTheJobList()
	{
		TestSupport.freshSettings();
		using (TestSite site = new TestSite())
		{
			WebRipper.WebRipperMainWindow window = Program.createMainWindow();
			window.Show();
			withDialog(() => TestSupport.call(window, "mNewTargetedRipJob_Click", null, null), dialog => {
				set<TextBox>(dialog, "mTxtJobName", c => c.Text = "my job");
				// Two lines separated by CR LF become two address elements, in the same order.
				set<TextBox>(dialog, "mTxtAddresses", c => c.Text = site.mAddress + "/index.html\r\n" + site.mAddress + "/other.html");
				set<NumericUpDown>(dialog, "mNumMaxPages", c => c.Value = 20);
				set<NumericUpDown>(dialog, "mNumLevels", c => c.Value = 3);
				set<ComboBox>(dialog, "mCboPageRestriction", c => c.SelectedIndex = 1);
				set<ComboBox>(dialog, "mCboFileRestriction", c => c.SelectedIndex = 0);
				// Checking Music and clearing JPEG pictures leaves GIF pictures, PNG pictures and
				// Music in the definition.
				set<CheckedListBox>(dialog, "mLstFilters", c => { c.SetItemChecked(c.Items.IndexOf("Music"), true); c.SetItemChecked(c.Items.IndexOf("JPEG pictures"), false); });
				set<NumericUpDown>(dialog, "mNumMinKb", c => c.Value = 5);
				set<NumericUpDown>(dialog, "mNumMaxKb", c => c.Value = 900);
				// Only minimum width and maximum height are set; minimum height and maximum width
				// stay at 0 in the definition.
				set<NumericUpDown>(dialog, "mNumMinWidth", c => c.Value = 10);
				set<NumericUpDown>(dialog, "mNumMaxHeight", c => c.Value = 900);
				set<TextBox>(dialog, "mTxtKeyword", c => c.Text = "cat");
				// Keyword type index 1 and fragment index 2 come out as inclusive False and
				// fragment File. The button passed as sender decides whether the keyword goes to
				// the download list or the spider list.
				set<ComboBox>(dialog, "mCboKeywordType", c => c.SelectedIndex = 1);
				set<ComboBox>(dialog, "mCboFragment", c => c.SelectedIndex = 2);
				TestSupport.call(dialog, "mBtnAddKeyword_Click", TestSupport.get<Button>(dialog, "mBtnAddDownloadKeyword"), null);
				set<TextBox>(dialog, "mTxtKeyword", c => c.Text = "gallery");
				set<ComboBox>(dialog, "mCboKeywordType", c => c.SelectedIndex = 0);
				set<ComboBox>(dialog, "mCboFragment", c => c.SelectedIndex = 1);
				TestSupport.call(dialog, "mBtnAddKeyword_Click", TestSupport.get<Button>(dialog, "mBtnAddSpiderKeyword"), null);
				TestSupport.call(dialog, "mBtnOk_Click", null, null);
			});
			ListView jobs = TestSupport.get<ListView>(window, "mLstJobList");
			WebRipperJob job = (WebRipperJob)jobs.Items[0];
			Assert.Same(job, TestSupport.get<JobControl>(window, "mJobControl").getJob(0));

			// A targeted job is written with search False and an ignore address of a single space.
			Assert.Equal("<job name=\"my job\" maxPages=\"20\" levels=\"3\" restriction=\"1\" downloadRestriction=\"0\" minSize=\"5\" maxSize=\"900\""
				+ " minWidth=\"10\" minHeight=\"0\" maxWidth=\"0\" maxHeight=\"900\" search=\"False\" ignore=\" \">"
				+ "<address>" + site.mAddress + "/index.html</address><address>" + site.mAddress + "/other.html</address>"
				+ "<filter>GIF pictures</filter><filter>PNG pictures</filter><filter>Music</filter>"
				+ "<downloadKeyword inclusive=\"False\" fragment=\"File\">cat</downloadKeyword>"
				+ "<spiderKeyword inclusive=\"True\" fragment=\"Path\">gallery</spiderKeyword></job>", TestSupport.definition(job));
			TestSupport.close(window);
		}
	}

	[Fact]
	public void emptyAddressIsRefusedAndDroppedAddressFillsTheDialog()
	{
		TestSupport.freshSettings();
		// true opens the targeted form, just as false opens the search form below. Pressing OK
		// with no address gives no job and shows a message.
		WebRipper.NewJobDialog empty = new WebRipper.NewJobDialog(true, null);
		TestSupport.call(empty, "mBtnOk_Click", null, null);
		Assert.Null(empty.getJob());
		Assert.NotEqual("", TestSupport.get<Label>(empty, "mLblMessage").Text);
		empty.Dispose();

		WebRipper.WebRipperMainWindow window = Program.createMainWindow();
		window.Show();
		string address = null;
		// A drop carrying text opens a dialog with that text as its address. Closing the dialog
		// without OK adds no job.
		withDialog(() => TestSupport.call(window, "WebRipperMainWindow_DragDrop", window,
			new DragEventArgs(new DataObject(DataFormats.Text, "http://dropped.test/page.html"), 0, 0, 0, DragDropEffects.Copy, DragDropEffects.None)),
			dialog => { address = TestSupport.get<TextBox>(dialog, "mTxtAddresses").Text; dialog.Close(); });
		Assert.Equal("http://dropped.test/page.html", address);
		Assert.Equal(0, TestSupport.get<JobControl>(window, "mJobControl").getJobCount());
		TestSupport.close(window);
	}

	[Fact]
	public void searchJobAsksTheEngineAndDownloadsItsFinds()
	{
		TestSupport.freshSettings();
		using (TestSite site = new TestSite())
		{
			string filters = Path.Combine(TestSupport.tempFolder(), "filters.xml");
			// The filter file is copied with its search engine address replaced by the test
			// site's, and the copy then becomes the filter file.
			File.WriteAllText(filters, File.ReadAllText(FilterManager.sFilterFile).Replace("http://www.bing.com/images/search?q={0}", site.mAddress + "/search?q={0}"));
			FilterManager.sFilterFile = filters;
			// The result page links one picture and holds another under /search, which becomes the
			// ignore address, so only red-car.png is fetched.
			site.page("/search", "<a href=\"/pics/red-car.png\">red car</a><img src=\"/search/logo.png\">");
			site.add("/pics/red-car.png", "image/png", TestSupport.png(8, 8));
			site.add("/search/logo.png", "image/png", TestSupport.png(8, 8));
			// Safe search is global, so its value is kept here and restored in finally.
			bool safe = ConfigurationManager.get().getSafeSearchEnabled();
			try
			{
				foreach (bool safeSearch in new bool[] { false, true })
				{
					ConfigurationManager.get().setSafeSearchEnabled(safeSearch);
					WebRipper.NewJobDialog dialog = new WebRipper.NewJobDialog(false, null);
					set<TextBox>(dialog, "mTxtWords", c => c.Text = "red car");
					set<ComboBox>(dialog, "mCboCategory", c => c.SelectedItem = "Pictures");
					TestSupport.call(dialog, "mBtnOk_Click", null, null);
					WebRipperJob job = dialog.getJob();
					// The space in red car is sent as %20, and safe search adds its strict suffix
					// to the address.
					Assert.Equal(site.mAddress + "/search?q=red%20car" + (safeSearch ? "&adlt=strict" : ""), job.getSiteScanner().getStartAddress());
					Assert.Equal(site.mAddress + "/search", job.getFilterManager().getIgnoreAddress());
					Assert.True(job.isSearchJob());
					Assert.Equal("red car", job.getJobName());
					// The Pictures category selects 4 filters.
					Assert.Equal(4, job.getFilterManager().getSelectedFilterCount());

					JobControl control = new JobControl(new ListView());
					control.addJob(job);
					TestSupport.waitFor(() => { control.startNextJob(); return job.isJobFinished() && job.getDownloadThreadCount() == 0; });
					Assert.True(File.Exists(Path.Combine(job.getJobDirectory(), "red-car.png")));
					Assert.False(site.wasRequested("/search/logo.png"));
					dialog.Dispose();
				}
			}
			finally
			{
				ConfigurationManager.get().setSafeSearchEnabled(safe);
			}
		}
	}
}
