/*
 * Loads the shipped filter file and checks its extension lists, category selection and search
 * engines, then saves settings and loads them into a separate instance to see they come back. A
 * final test checks that a logged error reaches both the in-memory error text and the log file in
 * the settings folder.
 */
using System;
using System.IO;
using Xunit;

public class SettingsTests
{
	[Fact]
	public void shippedFilterFileLoadsItsListsAndSearchEngines()
	{
		// Points the filter manager at the filters.xml next to the test binaries.
		TestSupport.freshSettings();
		FilterManager filters = new FilterManager();
		Assert.Contains(".html", filters.getWebPageExtensionList().ToArray());
		Assert.Contains(".jpg", filters.getItemExtensionList().ToArray());
		Assert.DoesNotContain(".mp3", filters.getItemExtensionList().ToArray());
		Assert.Contains(".mp3", filters.getExcludeList().ToArray());
		Assert.True(filters.isSelectedFilter(EnumFilterType.IMAGE));

		// The lists follow a selection changed after they were first asked for.
		FilterManager movies = filters;
		// Selecting the Movies category must replace the image extensions with movie ones in lists
		// that were already read once.
		movies.selectAllFiltersOfCategory("Movies");
		Assert.Contains(".avi", movies.getItemExtensionList().ToArray());
		Assert.DoesNotContain(".jpg", movies.getItemExtensionList().ToArray());
		Assert.Contains("{0}", movies.getSearchEngine("Movies").GetAttribute("address"));
		// A category with no search engine gives null.
		Assert.Null(movies.getSearchEngine("Archives"));
	}

	private static ConfigurationManager load()
	{
		// Builds an instance apart from the shared one returned by get().
		return (ConfigurationManager)Activator.CreateInstance(typeof(ConfigurationManager), true);
	}

	[Fact]
	public void savedSettingsComeBackAndAnUnchangedValueChangesNothing()
	{
		try
		{
			ConfigurationManager settings = load();
			settings.setUserAgent("TestAgent/1.0");
			settings.setMaximumThreadsPerJob(7);
			settings.setScanFirstThenDownload(true);
			settings.setProxyHost("proxy.test");
			settings.setProxyUser("me");
			settings.save();
			// Saving resets the changed flag, and setting values equal to the stored ones must not
			// raise it again.
			Assert.False(TestSupport.get<bool>(settings, "mChanged"));
			settings.setUserAgent("TestAgent/1.0");
			settings.setMaximumThreadsPerJob(7);
			Assert.False(TestSupport.get<bool>(settings, "mChanged"));

			ConfigurationManager again = load();
			Assert.Equal("TestAgent/1.0", again.getUserAgent());
			Assert.Equal(7, again.getMaximumThreadsPerJob());
			Assert.True(again.getScanFirstThenDownload());
			// The test expects the usage count read back to be one above the count held by the
			// instance that saved.
			Assert.Equal(settings.getUsageCount() + 1, again.getUsageCount());
			Assert.Equal("proxy.test", again.getConnectionProxyObject().Address.Host);
			// A proxy user was set, so a credential cache is expected.
			Assert.NotNull(again.getCredentialCache());
			again.setProxyHost("");
			// An empty proxy host means no proxy object.
			Assert.Null(again.getConnectionProxyObject());
		}
		finally
		{
			// Writes the shared instance's values back to the settings file so the values stored
			// above do not carry over.
			ConfigurationManager.get().save();
		}
	}

	[Fact]
	public void loggedErrorReachesTheErrorStringAndTheFile()
	{
		FileLogger.get().logError("test error 42");
		Assert.Contains("test error 42", FileLogger.get().getErrorString());
		string log = Path.Combine(ConfigurationManager.get().getSettingsFolder(), "WebRipper.log");
		// FileShare.ReadWrite lets the read go ahead if the logger still holds the file open for
		// writing.
		using (StreamReader reader = new StreamReader(new FileStream(log, FileMode.Open, FileAccess.Read, FileShare.ReadWrite)))
			Assert.Contains("test error 42", reader.ReadToEnd());
	}
}
