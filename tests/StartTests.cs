/*
 * Builds the main window the way the program does and checks its filter manager and its ten-column
 * detail job list, then closes the splash and the window.
 */
using System.Windows.Forms;
using Xunit;

public class StartTests
{
	[Fact]
	public void mainWindowStartsWithItsFiltersAndJobList()
	{
		TestSupport.freshSettings();
		WebRipper.WebRipperMainWindow window = Program.createMainWindow();
		Assert.NotNull(TestSupport.get<FilterManager>(window, "mFilterManager"));
		ListView jobList = TestSupport.get<ListView>(window, "mLstJobList");
		Assert.Equal(10, jobList.Columns.Count);
		Assert.Equal(View.Details, jobList.View);
		WebRipper.Splash.closeSplash();
		TestSupport.close(window);
	}
}
