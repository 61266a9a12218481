/*
 * Edits the program's settings in a dialog: readSettings copies each value from the object
 * returned by ConfigurationManager.get() into a control, and the OK button writes every control
 * back through its setter, saves, applies and closes with DialogResult.OK. Cancel only closes, so
 * nothing typed reaches the settings. The constructor alone loads no values; readSettings has to
 * be called before the form is shown. Slider and checkbox handlers keep the mirrored text boxes
 * and enabled states in step with the controls they follow.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;

namespace WebRipper
{
	/// <summary>
	/// Summary description for Preferences.
	/// </summary>
	public partial class Preferences : System.Windows.Forms.Form
	{
		private System.Windows.Forms.TabControl mTabControlPreferences;
		private System.Windows.Forms.TabPage mTabGeneral;
		private System.Windows.Forms.TabPage mTabScanning;
		private System.Windows.Forms.TabPage mTabDownload;
		private System.Windows.Forms.TabPage mTabPerformance;
		private System.Windows.Forms.TextBox mTxtDownloadDirectory;
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.Button mBtnCancel;
		private System.Windows.Forms.Button mBtnOk;
		private System.Windows.Forms.Button mBtnBrowse;
		private System.Windows.Forms.FolderBrowserDialog mFolderBrowser;
		private System.Windows.Forms.CheckBox mChkScanFirst;
		private System.Windows.Forms.ComboBox mCboProcessPriority;
		private System.Windows.Forms.Label label2;
		private System.Windows.Forms.CheckBox mChkPreview;
		private System.Windows.Forms.CheckBox mChkUnsafeHeaderParsingAllowed;
		private System.Windows.Forms.Label label4;
		private System.Windows.Forms.Label label6;
		private System.Windows.Forms.ComboBox mCboUserAgent;
		private System.Windows.Forms.Label label7;
		private System.Windows.Forms.TrackBar mSldBufferSize;
		private System.Windows.Forms.TextBox mTxtDownloadBuffer;
		private System.Windows.Forms.CheckBox mChkScanGeneratedFolders;
		private System.Windows.Forms.TextBox mTxtScannerThreads;
		private System.Windows.Forms.TrackBar mTrkMaxScannerThreads;
		private System.Windows.Forms.Label label8;
		private System.Windows.Forms.TabPage mTabConnection;
		private System.Windows.Forms.Label label9;
		private System.Windows.Forms.Label label10;
		private System.Windows.Forms.Label label11;
		private System.Windows.Forms.Label label12;
		private System.Windows.Forms.TextBox mTxtProxyHost;
		private System.Windows.Forms.TextBox mTxtProxyUser;
		private System.Windows.Forms.TextBox mTxtProxyPassword;
		private System.Windows.Forms.TextBox mTxtProxyPort;

		private System.Windows.Forms.TextBox mTxtDownloadThreads;
		private System.Windows.Forms.TrackBar mTrkDownloadThreads;
		private System.Windows.Forms.CheckBox mChkSaveOnExit;
		private System.Windows.Forms.CheckBox mChkAutosaveJobs;
		private System.Windows.Forms.Label label5;
		private System.Windows.Forms.CheckBox mChkUseServerFolderStructure;
		private System.Windows.Forms.Label label3;
		private System.Windows.Forms.Label label13;
		private System.Windows.Forms.Label label14;
		private System.Windows.Forms.NumericUpDown mNumAutosaveInterval;
		private System.Windows.Forms.NumericUpDown mNumRetries;
		private System.Windows.Forms.NumericUpDown mNumTimeout;
		private System.Windows.Forms.ToolTip mToolTip;
		/// <summary>
		/// Has no setting of its own: readSettings checks it when the stored proxy host is
		/// non-empty, and on OK an unchecked box stores an empty host.
		/// </summary>
		private System.Windows.Forms.CheckBox mProxyEnabled;


		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components;

		public Preferences()
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();
		}



		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			// Only an explicit Dispose call releases the component container; the base form is
			// disposed on either path.
			if( disposing )
			{
				if (components != null) 
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		/// <summary>
		/// Each control shows its value from the settings.
		/// </summary>
		public void readSettings()
		{
			ConfigurationManager settings = ConfigurationManager.get();
			mTxtDownloadDirectory.Text = settings.getDownloadFolder();
			mChkScanFirst.Checked = settings.getScanFirstThenDownload();
			// ComboBox.SelectedIndex throws ArgumentOutOfRangeException for an index below -1 or
			// at or past the item count, so the stored priority must match the list's items.
			mCboProcessPriority.SelectedIndex = settings.getProcessPriority();
			mChkPreview.Checked = settings.getPreviewLastPicture();
			mChkUnsafeHeaderParsingAllowed.Checked = settings.getUseUnsafeHeaderParsing();
			mCboUserAgent.Text = settings.getUserAgent();
			// TrackBar.Value and NumericUpDown.Value throw ArgumentOutOfRangeException outside
			// their Minimum and Maximum, so the stored values for this and the other sliders and
			// number boxes must lie within those ranges.
			mSldBufferSize.Value = settings.getDownloadBufferSize();
			mChkScanGeneratedFolders.Checked = settings.getScanGeneratedFolders();
			mTrkMaxScannerThreads.Value = settings.getMaximumScannerThreads();
			mTrkDownloadThreads.Value = settings.getMaximumThreadsPerJob();
			mChkSaveOnExit.Checked = settings.getSaveOnExitEnabled();
			mChkAutosaveJobs.Checked = settings.getAutoSaveEnabled();
			mNumAutosaveInterval.Value = settings.getAutoSaveIntervalMinutes();
			mChkUseServerFolderStructure.Checked = settings.getUseServerFolderStructure();
			mNumRetries.Value = settings.getDownloadRetries();
			mNumTimeout.Value = settings.getSecondsBeforeDownloadTimeout();
			mProxyEnabled.Checked = settings.getProxyHost().Length > 0;
			mTxtProxyHost.Text = settings.getProxyHost();
			mTxtProxyPort.Text = Convert.ToString( settings.getProxyPort() );
			mTxtProxyUser.Text = settings.getProxyUser();
			mTxtProxyPassword.Text = settings.getProxyPassword();
			// The handlers are called directly because ValueChanged and CheckedChanged fire only
			// on a change; a loaded value equal to the control's current one would otherwise leave
			// the mirrored text and enabled states stale.
			mSldBufferSize_ValueChanged( this, null );
			mTrkMaxScannerThreads_ValueChanged( this, null );
			mTrkDownloadThreads_ValueChanged( this, null );
			// Save-on-exit runs first because it may clear autosave: with save-on-exit off and
			// autosave on, it unchecks and disables autosave, and the next call then disables the
			// interval box.
			mChkSaveOnExit_CheckedChanged( this, null );
			mChkAutosaveJobs_CheckedChanged( this, null );
		}

		/// <summary>
		/// Each value goes back through its setter; the settings are saved and applied.
		/// </summary>
		private void mBtnOk_Click(object sender, System.EventArgs e)
		{
			ConfigurationManager settings = ConfigurationManager.get();
			settings.setDownloadFolder( mTxtDownloadDirectory.Text );
			settings.setScanFirstThenDownload( mChkScanFirst.Checked );
			settings.setProcessPriority( mCboProcessPriority.SelectedIndex );
			settings.setPreviewLastPicture( mChkPreview.Checked );
			settings.setUseUnsafeHeaderParsing( mChkUnsafeHeaderParsingAllowed.Checked );
			settings.setUserAgent( mCboUserAgent.Text );
			settings.setDownloadBufferSize( mSldBufferSize.Value );
			settings.setScanGeneratedFolders( mChkScanGeneratedFolders.Checked );
			settings.setMaximumScannerThreads( mTrkMaxScannerThreads.Value );
			settings.setMaximumThreadsPerJob( mTrkDownloadThreads.Value );
			settings.setSaveOnExitEnabled( mChkSaveOnExit.Checked );
			settings.setAutoSaveEnabled( mChkAutosaveJobs.Checked );
			// The casts drop any fractional part of the decimal values.
			settings.setAutoSaveIntervalMinutes( (int)mNumAutosaveInterval.Value );
			settings.setUseServerFolderStructure( mChkUseServerFolderStructure.Checked );
			settings.setDownloadRetries( (int)mNumRetries.Value );
			settings.setSecondsBeforeDownloadTimeout( (int)mNumTimeout.Value );
			// An unchecked proxy box discards the typed host, storing an empty one that
			// readSettings later reads as proxy off.
			settings.setProxyHost( mProxyEnabled.Checked ? mTxtProxyHost.Text : "" );
			int port;
			// A port that does not parse as an int, such as an empty box or "80a", keeps the
			// stored port while the other fields are still saved.
			if( int.TryParse( mTxtProxyPort.Text, out port ) )
				settings.setProxyPort( port );
			settings.setProxyUser( mTxtProxyUser.Text );
			settings.setProxyPassword( mTxtProxyPassword.Text );
			// Every setter has run before save and applySettings, so both see the complete new set
			// of values.
			settings.save();
			settings.applySettings();
			DialogResult = DialogResult.OK;
			Close();
		}

		private void mBtnBrowse_Click(object sender, System.EventArgs e)
		{
			// Seeding SelectedPath opens the browser at the current folder; if the user cancels,
			// the text box keeps its old path.
			mFolderBrowser.SelectedPath = mTxtDownloadDirectory.Text;
			if( mFolderBrowser.ShowDialog( this ) == DialogResult.OK )
				mTxtDownloadDirectory.Text = mFolderBrowser.SelectedPath;
		}

		private void mBtnCancel_Click(object sender, System.EventArgs e)
		{
			Close();
		}


		private void mSldBufferSize_ValueChanged(object sender, System.EventArgs e)
		{
			mTxtDownloadBuffer.Text = Convert.ToString( mSldBufferSize.Value );
		}

		private void mTrkMaxScannerThreads_ValueChanged(object sender, System.EventArgs e)
		{
			mTxtScannerThreads.Text = Convert.ToString( mTrkMaxScannerThreads.Value );
		}

		private void mTrkDownloadThreads_ValueChanged(object sender, System.EventArgs e)
		{
			mTxtDownloadThreads.Text = Convert.ToString( mTrkDownloadThreads.Value );
		}

		private void mChkAutosaveJobs_CheckedChanged(object sender, System.EventArgs e)
		{
			mNumAutosaveInterval.Enabled = mChkAutosaveJobs.Checked;
		}

		private void mChkSaveOnExit_CheckedChanged(object sender, System.EventArgs e)
		{
			// Autosave is usable only while save-on-exit is checked: clearing save-on-exit
			// disables and unchecks autosave, and checking it again re-enables autosave but leaves
			// it unchecked.
			mChkAutosaveJobs.Enabled = mChkSaveOnExit.Checked;
			if (mChkSaveOnExit.Checked == false)
				mChkAutosaveJobs.Checked = false;
		}
	}
}
