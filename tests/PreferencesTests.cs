/*
 * Checks the preferences dialog against the shared settings: it reads the stored values into its
 * controls, Cancel leaves the settings alone, and OK stores the changed values so that a freshly
 * loaded settings object and a newly built job see them. The original values are captured first
 * and written back in a finally block, so later tests start from the same settings.
 */
using System;
using System.Collections;
using System.Windows.Forms;
using Xunit;

public class PreferencesTests
{
	/// <summary>
	/// Reads a private instance field by name through reflection and casts it; a misspelled name
	/// gives no field and fails with a NullReferenceException.
	/// </summary>
	private static T control<T>(WebRipper.Preferences aPreferences, string aName)
	{
		return TestSupport.get<T>(aPreferences, aName);
	}

	[Fact]
	public void okSavesTheChangedValuesAndCancelKeepsThem()
	{
		TestSupport.freshSettings();
		ConfigurationManager settings = ConfigurationManager.get();
		int threads = settings.getMaximumThreadsPerJob();
		int timeout = settings.getSecondsBeforeDownloadTimeout();
		string agent = settings.getUserAgent();
		try
		{
			WebRipper.Preferences preferences = new WebRipper.Preferences();
			preferences.readSettings();
			Assert.Equal(settings.getDownloadFolder(), control<TextBox>(preferences, "mTxtDownloadDirectory").Text);
			Assert.Equal(threads.ToString(), control<TextBox>(preferences, "mTxtDownloadThreads").Text);
			Assert.Equal(timeout, (int)control<NumericUpDown>(preferences, "mNumTimeout").Value);
			Assert.Equal(agent, control<ComboBox>(preferences, "mCboUserAgent").Text);

			control<TrackBar>(preferences, "mTrkDownloadThreads").Value = 9;
			control<NumericUpDown>(preferences, "mNumTimeout").Value = 45;
			// The handler is invoked directly with null sender and arguments, so it must not
			// depend on either.
			TestSupport.call(preferences, "mBtnCancel_Click", null, null);
			Assert.Equal(threads, settings.getMaximumThreadsPerJob());

			// A new dialog is used because the one just cancelled has already run its handler.
			preferences = new WebRipper.Preferences();
			preferences.readSettings();
			control<TrackBar>(preferences, "mTrkDownloadThreads").Value = 9;
			control<NumericUpDown>(preferences, "mNumTimeout").Value = 45;
			control<ComboBox>(preferences, "mCboUserAgent").Text = "MyAgent/2.0";
			TestSupport.call(preferences, "mBtnOk_Click", null, null);
			// A separate instance made through the non-public constructor, apart from the shared
			// one, is expected to hold the values the OK handler stored.
			ConfigurationManager saved = (ConfigurationManager)Activator.CreateInstance(typeof(ConfigurationManager), true);
			Assert.Equal(9, saved.getMaximumThreadsPerJob());
			Assert.Equal(45, saved.getSecondsBeforeDownloadTimeout());
			Assert.Equal("MyAgent/2.0", saved.getUserAgent());

			WebRipperJob job = new WebRipperJob("threads", new ArrayList(new string[] { "http://site.test/" }), -1, 1, 0, 0, new FilterManager(), -1, -1);
			// The thread count of 9 set in the dialog is expected to become the capacity of the
			// job's download-thread list.
			Assert.Equal(9, TestSupport.get<ArrayList>(job, "mDownloadThreads").Capacity);
		}
		finally
		{
			settings.setMaximumThreadsPerJob(threads);
			settings.setSecondsBeforeDownloadTimeout(timeout);
			settings.setUserAgent(agent);
			settings.save();
		}
	}

	/// <summary>
	/// Save-on-exit and autosave are both checked first, so unchecking save-on-exit must clear and
	/// disable autosave and its interval.
	/// </summary>
	[Fact]
	public void clearingSaveOnExitClearsAndDisablesAutosave()
	{
		WebRipper.Preferences preferences = new WebRipper.Preferences();
		preferences.readSettings();
		control<CheckBox>(preferences, "mChkSaveOnExit").Checked = true;
		control<CheckBox>(preferences, "mChkAutosaveJobs").Checked = true;
		Assert.True(control<NumericUpDown>(preferences, "mNumAutosaveInterval").Enabled);
		control<CheckBox>(preferences, "mChkSaveOnExit").Checked = false;
		Assert.False(control<CheckBox>(preferences, "mChkAutosaveJobs").Checked);
		Assert.False(control<CheckBox>(preferences, "mChkAutosaveJobs").Enabled);
		Assert.False(control<NumericUpDown>(preferences, "mNumAutosaveInterval").Enabled);
		// The dialog is never shown, so it is disposed here.
		preferences.Dispose();
	}
}
