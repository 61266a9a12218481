/*
 * Runs WebRipperJob through JobControl against a two-page TestSite and checks what lands on disk.
 * Only pictures inside the size limits are saved and counted, and two settings change the folder
 * layout and the order of requests. The queue runs one job at a time with pause, resume and
 * cancel, and saved jobs load back with the same definition.
 */
using System;
using System.Collections;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using System.Xml;
using Xunit;

public class JobTests
{
	/// <summary>
	/// Two pages with pictures of 10 x 10 and 30 x 30, a missing picture and a song.
	/// </summary>
	private static TestSite pictureSite()
	{
		TestSite site = new TestSite();
		// index.html links more.html, a 10 x 10 picture, a picture the site does not serve and a
		// song; more.html holds the 30 x 30 picture.
		site.page("/index.html", "<a href=\"more.html\">more</a><img src=\"img/small.png\"><img src=\"img/gone.png\"><a href=\"song.mp3\">song</a>");
		site.page("/more.html", "<img src=\"img/big.png\">");
		site.add("/img/small.png", "image/png", TestSupport.png(10, 10));
		site.add("/img/big.png", "image/png", TestSupport.png(30, 30));
		site.add("/song.mp3", "audio/mpeg", new byte[2000]);
		return site;
	}

	private static WebRipperJob pictureJob(TestSite aSite, string aName)
	{
		WebRipperJob job = new WebRipperJob(aName, new ArrayList(new string[] { aSite.mAddress + "/index.html" }), -1, -1, 0, 0, new FilterManager(), -1, -1);
		// A 20 x 20 minimum turns small.png away, while the 0 x 0 maximum still lets the 30 x 30
		// big.png through.
		job.setMinimumImageRestrictions(new Size(20, 20));
		job.setMaximumImageRestrictions(new Size(0, 0));
		return job;
	}

	/// <summary>
	/// startNextJob is called on each poll, and a job only counts as done once it is finished and
	/// also has no download thread left.
	/// </summary>
	private static void runAll(JobControl aControl)
	{
		TestSupport.waitFor(() => {
			aControl.startNextJob();
			for (int i = 0; i < aControl.getJobCount(); i++)
				if (!aControl.getJob(i).isJobFinished() || aControl.getJob(i).getDownloadThreadCount() > 0)
					return false;
			return true;
		});
	}

	[Fact]
	public void jobDownloadsTheSelectedKindsAndCountsThem()
	{
		string folder = TestSupport.freshSettings();
		using (TestSite site = pictureSite())
		{
			JobControl control = new JobControl(new ListView());
			WebRipperJob job = pictureJob(site, "pictures");
			int pictures = 0;
			job.addOnPictureDownloaded((s, e) => pictures++);
			job.clearDownloadedPictures();
			control.addJob(job);
			runAll(control);
			// Trace of the counts: big.png is saved, small.png is skipped by size, gone.png fails,
			// both pages are scanned, and song.mp3 is never requested under a new FilterManager's
			// selection.
			Assert.Equal(new string[] { Path.Combine(folder, "pictures", "big.png") }, Directory.GetFiles(job.getJobDirectory()));
			Assert.Equal(1, job.getSuccessfullItemCount());
			Assert.Equal(1, job.getSkippedItemCount());
			Assert.Equal(1, job.getFailedItemCount());
			Assert.Equal(1, pictures);
			Assert.Equal(2, job.getPagesScanned());
			Assert.False(site.wasRequested("/song.mp3"));

			// Deleting the downloaded files removes the job directory as well.
			job.deleteDownloadedFiles();
			Assert.False(Directory.Exists(job.getJobDirectory()));
		}
	}

	[Fact]
	public void serverFolderStructureAndScanFirst()
	{
		string folder = TestSupport.freshSettings();
		// Both settings are global, so the finally block turns them off again for the tests that
		// follow.
		ConfigurationManager.get().setUseServerFolderStructure(true);
		ConfigurationManager.get().setScanFirstThenDownload(true);
		try
		{
			using (TestSite site = pictureSite())
			{
				JobControl control = new JobControl(new ListView());
				control.addJob(pictureJob(site, "structure"));
				runAll(control);
				// With the server folder structure, files sit under the host and the server path
				// inside the job folder.
				Assert.True(File.Exists(Path.Combine(folder, "structure", "127.0.0.1", "img", "big.png")));
				// Scanning first means every page request comes before the first picture request.
				int lastPage = site.mRequests.ToArray().ToList().FindLastIndex(r => ((string[])r)[0].EndsWith(".html"));
				int firstPicture = site.mRequests.ToArray().ToList().FindIndex(r => ((string[])r)[0].StartsWith("/img/"));
				Assert.True(lastPage < firstPicture);
			}
		}
		finally
		{
			ConfigurationManager.get().setUseServerFolderStructure(false);
			ConfigurationManager.get().setScanFirstThenDownload(false);
		}
	}

	[Fact]
	public void queueRunsOneJobAtATimeAndPauseResumeAndCancelWork()
	{
		TestSupport.freshSettings();
		using (TestSite site = pictureSite())
		{
			// The site delay keeps the first job busy while pause, the second startNextJob call
			// and cancel are checked.
			site.mDelay = 300;
			JobControl control = new JobControl(new ListView());
			WebRipperJob first = pictureJob(site, "first");
			WebRipperJob second = pictureJob(site, "second");
			WebRipperJob third = pictureJob(site, "third");
			control.addJob(first);
			control.addJob(second);
			control.addJob(third);
			control.startNextJob();
			Assert.True(first.isWorking());
			// Only one job runs at a time: the second stays waiting after the first starts, and it
			// still waits while the first is paused.
			Assert.Equal(WebRipperJob.CWebRipperJobState_Waiting, second.getCurrentJobState());

			first.pause();
			Assert.True(first.isPaused());
			control.startNextJob();
			Assert.Equal(WebRipperJob.CWebRipperJobState_Waiting, second.getCurrentJobState());
			first.resume();
			Assert.False(first.isPaused());
			third.cancelJob();
			runAll(control);
			Assert.Equal(1, first.getSuccessfullItemCount());
			Assert.Equal(1, second.getSuccessfullItemCount());
			// The third job, cancelled before it started, scans no page, while the first two each
			// save their one picture.
			Assert.Equal(0, third.getPagesScanned());
		}
	}

	[Fact]
	public void savedJobsLoadAlike()
	{
		TestSupport.freshSettings();
		JobControl control = new JobControl(new ListView());
		FilterManager filters = new FilterManager();
		filters.selectAllFiltersOfCategory("Music");
		filters.setIgnoreAddress("http://engine.test/search");
		// The job sets a value in every field the definition shows, so a field lost between
		// saveJobs and loading makes the two definitions differ.
		WebRipperJob job = new WebRipperJob("saved", new ArrayList(new string[] { "http://a.test/", "http://b.test/x.html" }), 50, 3, 1, 2, filters, 10, 500);
		job.setMinimumImageRestrictions(new Size(5, 6));
		job.setMaximumImageRestrictions(new Size(700, 800));
		job.setIsSearchJob(true);
		job.setDownloadKeywordFilters(new ArrayList(new object[] { new KeywordFilter("cat", false, KeywordFilter.Fragment.File) }));
		job.setSpiderKeywordFilters(new ArrayList(new object[] { new KeywordFilter("gallery", true, KeywordFilter.Fragment.Path) }));
		control.addJob(job);
		control.saveJobs();

		ListView view = new ListView();
		// A new JobControl loads the saved jobs when it is built and puts each job itself into the
		// ListView as its item.
		JobControl loaded = new JobControl(view);
		Assert.Equal(1, loaded.getJobCount());
		Assert.Same(loaded.getJob(0), view.Items[0]);
		Assert.Equal(TestSupport.definition(job), TestSupport.definition(loaded.getJob(0)));
	}
}
