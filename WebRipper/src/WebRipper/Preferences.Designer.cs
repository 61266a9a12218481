using System.Drawing;
using System.Windows.Forms;

namespace WebRipper
{
	public partial class Preferences
	{
		/// <summary>
		/// Places a control on a tab page at the given row; a label's text, a check box's text.
		/// </summary>
		private static void place( Control aControl, TabPage aPage, int aX, int aRow, int aWidth, string aText )
		{
			aControl.Location = new Point( aX, 12 + aRow * 32 );
			aControl.Size = new Size( aWidth, aControl is TrackBar ? 32 : 24 );
			if( aText != null )
				aControl.Text = aText;
			aPage.Controls.Add( aControl );
		}

		#region Windows Form Designer generated code
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			this.mTabControlPreferences = new TabControl();
			this.mTabGeneral = new TabPage( "General" );
			this.mTabScanning = new TabPage( "Scanning" );
			this.mTabDownload = new TabPage( "Download" );
			this.mTabPerformance = new TabPage( "Performance" );
			this.mTabConnection = new TabPage( "Connection" );
			this.mTxtDownloadDirectory = new TextBox();
			this.label1 = new Label();
			this.mBtnCancel = new Button();
			this.mBtnOk = new Button();
			this.mBtnBrowse = new Button();
			this.mFolderBrowser = new FolderBrowserDialog();
			this.mChkScanFirst = new CheckBox();
			this.mCboProcessPriority = new ComboBox();
			this.label2 = new Label();
			this.mChkPreview = new CheckBox();
			this.mChkUnsafeHeaderParsingAllowed = new CheckBox();
			this.label4 = new Label();
			this.label6 = new Label();
			this.mCboUserAgent = new ComboBox();
			this.label7 = new Label();
			this.mSldBufferSize = new TrackBar();
			this.mTxtDownloadBuffer = new TextBox();
			this.mChkScanGeneratedFolders = new CheckBox();
			this.mTxtScannerThreads = new TextBox();
			this.mTrkMaxScannerThreads = new TrackBar();
			this.label8 = new Label();
			this.label9 = new Label();
			this.label10 = new Label();
			this.label11 = new Label();
			this.label12 = new Label();
			this.mTxtProxyHost = new TextBox();
			this.mTxtProxyUser = new TextBox();
			this.mTxtProxyPassword = new TextBox();
			this.mTxtProxyPort = new TextBox();
			this.mTxtDownloadThreads = new TextBox();
			this.mTrkDownloadThreads = new TrackBar();
			this.mChkSaveOnExit = new CheckBox();
			this.mChkAutosaveJobs = new CheckBox();
			this.label5 = new Label();
			this.mChkUseServerFolderStructure = new CheckBox();
			this.label3 = new Label();
			this.label13 = new Label();
			this.label14 = new Label();
			this.mNumAutosaveInterval = new NumericUpDown();
			this.mNumRetries = new NumericUpDown();
			this.mNumTimeout = new NumericUpDown();
			this.mToolTip = new ToolTip( this.components );
			this.mProxyEnabled = new CheckBox();
			this.SuspendLayout();
			// 
			// General
			// 
			place( this.label1, this.mTabGeneral, 8, 0, 100, "Download folder" );
			place( this.mTxtDownloadDirectory, this.mTabGeneral, 112, 0, 240, null );
			place( this.mBtnBrowse, this.mTabGeneral, 360, 0, 72, "Browse..." );
			this.mBtnBrowse.Click += new System.EventHandler( this.mBtnBrowse_Click );
			place( this.mChkPreview, this.mTabGeneral, 8, 1, 300, "Preview the newest picture" );
			place( this.mChkSaveOnExit, this.mTabGeneral, 8, 2, 300, "Save the jobs on exit" );
			this.mChkSaveOnExit.CheckedChanged += new System.EventHandler( this.mChkSaveOnExit_CheckedChanged );
			place( this.mChkAutosaveJobs, this.mTabGeneral, 8, 3, 160, "Save the jobs every" );
			this.mChkAutosaveJobs.CheckedChanged += new System.EventHandler( this.mChkAutosaveJobs_CheckedChanged );
			place( this.mNumAutosaveInterval, this.mTabGeneral, 172, 3, 60, null );
			this.mNumAutosaveInterval.Minimum = 1;
			this.mNumAutosaveInterval.Maximum = 1440;
			place( this.label14, this.mTabGeneral, 240, 3, 80, "minutes" );
			this.mToolTip.SetToolTip( this.mTxtDownloadDirectory, "Each job downloads into a folder of its name here" );
			this.mToolTip.SetToolTip( this.mChkAutosaveJobs, "Needs saving on exit" );
			// 
			// Scanning
			// 
			place( this.mChkScanFirst, this.mTabScanning, 8, 0, 400, "Scan the whole site first, then download" );
			place( this.mChkScanGeneratedFolders, this.mTabScanning, 8, 1, 400, "Scan the folders that hold the files found" );
			place( this.label8, this.mTabScanning, 8, 2, 120, "Scanner threads" );
			place( this.mTrkMaxScannerThreads, this.mTabScanning, 132, 2, 200, null );
			this.mTrkMaxScannerThreads.Minimum = 1;
			this.mTrkMaxScannerThreads.Maximum = 16;
			this.mTrkMaxScannerThreads.ValueChanged += new System.EventHandler( this.mTrkMaxScannerThreads_ValueChanged );
			place( this.mTxtScannerThreads, this.mTabScanning, 340, 2, 40, null );
			this.mTxtScannerThreads.ReadOnly = true;
			this.mToolTip.SetToolTip( this.mTrkMaxScannerThreads, "Pages read at the same time" );
			// 
			// Download
			// 
			place( this.mChkUseServerFolderStructure, this.mTabDownload, 8, 0, 400, "Keep the server's folder structure" );
			place( this.label3, this.mTabDownload, 8, 1, 120, "Retries" );
			place( this.mNumRetries, this.mTabDownload, 132, 1, 60, null );
			this.mNumRetries.Maximum = 20;
			place( this.label13, this.mTabDownload, 8, 2, 120, "Time-out (seconds)" );
			place( this.mNumTimeout, this.mTabDownload, 132, 2, 60, null );
			this.mNumTimeout.Minimum = 1;
			this.mNumTimeout.Maximum = 600;
			place( this.label7, this.mTabDownload, 8, 3, 120, "Buffer (bytes)" );
			place( this.mSldBufferSize, this.mTabDownload, 132, 3, 200, null );
			this.mSldBufferSize.Minimum = 512;
			this.mSldBufferSize.Maximum = 65536;
			this.mSldBufferSize.SmallChange = 512;
			this.mSldBufferSize.LargeChange = 4096;
			this.mSldBufferSize.TickFrequency = 4096;
			this.mSldBufferSize.ValueChanged += new System.EventHandler( this.mSldBufferSize_ValueChanged );
			place( this.mTxtDownloadBuffer, this.mTabDownload, 340, 3, 60, null );
			this.mTxtDownloadBuffer.ReadOnly = true;
			this.mToolTip.SetToolTip( this.mNumTimeout, "A download that reads nothing for this long is stopped" );
			// 
			// Performance
			// 
			place( this.label2, this.mTabPerformance, 8, 0, 120, "Process priority" );
			place( this.mCboProcessPriority, this.mTabPerformance, 132, 0, 160, null );
			this.mCboProcessPriority.DropDownStyle = ComboBoxStyle.DropDownList;
			this.mCboProcessPriority.Items.AddRange( new object[] { "Idle", "Below normal", "Normal", "Above normal", "High" } );
			place( this.label5, this.mTabPerformance, 8, 1, 120, "Downloads per job" );
			place( this.mTrkDownloadThreads, this.mTabPerformance, 132, 1, 200, null );
			this.mTrkDownloadThreads.Minimum = 1;
			this.mTrkDownloadThreads.Maximum = 16;
			this.mTrkDownloadThreads.ValueChanged += new System.EventHandler( this.mTrkDownloadThreads_ValueChanged );
			place( this.mTxtDownloadThreads, this.mTabPerformance, 340, 1, 40, null );
			this.mTxtDownloadThreads.ReadOnly = true;
			place( this.label4, this.mTabPerformance, 8, 2, 400, "More downloads at once use more of the connection." );
			// 
			// Connection
			// 
			place( this.mProxyEnabled, this.mTabConnection, 8, 0, 200, "Use a proxy" );
			place( this.label9, this.mTabConnection, 8, 1, 80, "Host" );
			place( this.mTxtProxyHost, this.mTabConnection, 92, 1, 200, null );
			place( this.label10, this.mTabConnection, 300, 1, 40, "Port" );
			place( this.mTxtProxyPort, this.mTabConnection, 344, 1, 60, null );
			place( this.label11, this.mTabConnection, 8, 2, 80, "User" );
			place( this.mTxtProxyUser, this.mTabConnection, 92, 2, 200, null );
			place( this.label12, this.mTabConnection, 8, 3, 80, "Password" );
			place( this.mTxtProxyPassword, this.mTabConnection, 92, 3, 200, null );
			this.mTxtProxyPassword.PasswordChar = '*';
			place( this.label6, this.mTabConnection, 8, 4, 80, "User agent" );
			place( this.mCboUserAgent, this.mTabConnection, 92, 4, 320, null );
			this.mCboUserAgent.Items.AddRange( ConfigurationManager.sUSER_AGENTS );
			place( this.mChkUnsafeHeaderParsingAllowed, this.mTabConnection, 8, 5, 400, "Allow unsafe header parsing" );
			this.mToolTip.SetToolTip( this.mChkUnsafeHeaderParsingAllowed, "Accepts servers that send malformed headers" );
			// 
			// mTabControlPreferences
			// 
			this.mTabControlPreferences.Controls.AddRange( new Control[] { this.mTabGeneral, this.mTabScanning, this.mTabDownload, this.mTabPerformance, this.mTabConnection } );
			this.mTabControlPreferences.Location = new Point( 8, 8 );
			this.mTabControlPreferences.Size = new Size( 448, 240 );
			// 
			// buttons
			// 
			this.mBtnOk.Location = new Point( 296, 256 );
			this.mBtnOk.Text = "OK";
			this.mBtnOk.Click += new System.EventHandler( this.mBtnOk_Click );
			this.mBtnCancel.Location = new Point( 380, 256 );
			this.mBtnCancel.Text = "Cancel";
			this.mBtnCancel.Click += new System.EventHandler( this.mBtnCancel_Click );
			// 
			// Preferences
			// 
			this.AcceptButton = this.mBtnOk;
			this.CancelButton = this.mBtnCancel;
			this.ClientSize = new Size( 464, 290 );
			this.Controls.AddRange( new Control[] { this.mTabControlPreferences, this.mBtnOk, this.mBtnCancel } );
			this.FormBorderStyle = FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "Preferences";
			this.StartPosition = FormStartPosition.CenterParent;
			this.Text = "Preferences";
			this.ResumeLayout( false );
		}
		#endregion
	}
}
