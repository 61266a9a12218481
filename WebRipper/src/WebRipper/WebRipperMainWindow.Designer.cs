using System;
using System.Drawing;
using System.Windows.Forms;

namespace WebRipper
{
  public partial class WebRipperMainWindow
  {
    public WebRipperMainWindow()
    {
      InitializeComponent();
      mWebRipperIcon=this.Icon;
      mLogoImg=mLogoBox.Image;
      mPicPreview.setImage(mLogoImg);
      mnuSafeSearch.Checked=ConfigurationManager.get().getSafeSearchEnabled();
      mSafeButton.Pushed=mnuSafeSearch.Checked;
      mPictureDownloadedEventHandler=onWindowThread(new EventHandler(onNewPicture));
      mPageScannedEventHandler=onWindowThread(new EventHandler(onPageScanned));
      mNewPageScannerEventHandler=onWindowThread(new EventHandler(onNewPageScanner));
      mJobIconDownloadedEventHandler=onWindowThread(new EventHandler(onJobIconDownloaded));
      mURLDroppedEventHandler=new EventHandler(onURLDropped);
      mJobControl=new JobControl(mLstJobList);
    }

    #region Windows Form Designer generated code
    private void InitializeComponent()
    {
      this.components = new System.ComponentModel.Container();
      System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(WebRipperMainWindow));
      this.mMainMenu = new MainMenu();
      this.mMnuFileMain = new MenuItem("&File");
      this.mMnuNewJob = new MenuItem("&New job");
      this.menuItem1 = new MenuItem("-");
      this.mMnuExit = new MenuItem("E&xit", new EventHandler(this.mMnuExit_Click));
      this.mMnuJobMain = new MenuItem("&Job");
      this.mnuPauseJobs = new MenuItem("&Pause all jobs", new EventHandler(this.mnuPauseJobs_Click));
      this.mnuResumeJobs = new MenuItem("&Resume all jobs", new EventHandler(this.mnuResumeJobs_Click));
      this.mnuClearJobs = new MenuItem("&Clear finished jobs", new EventHandler(this.mnuClearJobs_Click));
      this.mnuToolsMain = new MenuItem("&Tools");
      this.mnuOpenDownloadFolder = new MenuItem("&Open download folder", new EventHandler(this.mnuOpenDownloadFolder_Click));
      this.mnuEmptyDownloadFolder = new MenuItem("&Empty download folder", new EventHandler(this.mnuEmptyDownloadFolder_Click));
      this.mnuSafeSearch = new MenuItem("&Safe search", new EventHandler(this.mnuSafeSearch_Click));
      this.menuItem2 = new MenuItem("-");
      this.mMnuPreferences = new MenuItem("&Preferences...", new EventHandler(this.mMnuPreferences_Click));
      this.mnuHelpMain = new MenuItem("&Help");
      this.mnuAbout = new MenuItem("&About WebRipper", new EventHandler(this.mnuAbout_Click));
      this.mNewJobContextMenu = new ContextMenu();
      this.mNewTargetedRipJob = new MenuItem("&Targeted rip...", new EventHandler(this.mNewTargetedRipJob_Click));
      this.mNewSearchRipJob = new MenuItem("&Search rip...", new EventHandler(this.mNewSearchRipJob_Click));
      this.mItemMenu = new ContextMenu();
      this.mItemPause = new MenuItem("&Pause", new EventHandler(this.mItemPause_Click));
      this.mItemResume = new MenuItem("&Resume", new EventHandler(this.mItemResume_Click));
      this.mItemCancelJob = new MenuItem("&Cancel");
      this.mItemCancel = new MenuItem("&Job", new EventHandler(this.mItemCancel_Click));
      this.mItemCancelScanner = new MenuItem("&Scanning only", new EventHandler(this.mItemCancelScanner_Click));
      this.menuItem4 = new MenuItem("-");
      this.mItemShowDownloaded = new MenuItem("Show &downloaded files", new EventHandler(this.mItemShowDownloaded_Click));
      this.mItemRemoveDownloadedFiles = new MenuItem("&Delete downloaded files", new EventHandler(this.mItemRemoveDownloadedFiles_Click));
      this.menuItem3 = new MenuItem("-");
      this.mMnuStopRemove = new MenuItem("Stop and &remove", new EventHandler(this.mMnuStopRemove_Click));
      this.mMnuStopRemoveDelete = new MenuItem("Stop, remove and delete &files", new EventHandler(this.mMnuStopRemoveDelete_Click));
      this.mImageContextMenu = new ContextMenu();
      this.mMnuItemOpenOriginatingWebPage = new MenuItem("&Open originating web page", new EventHandler(this.mMnuItemOpenOriginatingWebPage_Click));
      this.mMnuLaunchExternalViewer = new MenuItem("Open in &external viewer", new EventHandler(this.mMnuLaunchExternalViewer_Click));
      this.mMnuDelete = new MenuItem("&Delete", new EventHandler(this.mMnuDelete_Click));
      this.mToolBar = new ToolBar();
      this.mIconList = new ImageList(this.components);
      this.mBtnNewJob = new ToolBarButton("New job");
      this.divider1 = new ToolBarButton();
      this.mBtnPauseAll = new ToolBarButton("Pause all");
      this.mBtnResume = new ToolBarButton("Resume");
      this.mBtnDelete = new ToolBarButton("Clear finished");
      this.divider2 = new ToolBarButton();
      this.mBtnShowDownloads = new ToolBarButton("Downloads");
      this.mBtnDeleteDownloads = new ToolBarButton("Empty downloads");
      this.divider3 = new ToolBarButton();
      this.mSafeButton = new ToolBarButton("Safe search");
      this.mLstJobList = new ListView();
      this.mClmJobName = new ColumnHeader();
      this.mClmTotalItems = new ColumnHeader();
      this.mClmRemainingItems = new ColumnHeader();
      this.mClmFailedItems = new ColumnHeader();
      this.mClmStatus = new ColumnHeader();
      this.mClmPagesScanned = new ColumnHeader();
      this.mClmPagesFound = new ColumnHeader();
      this.mClmSkippedItems = new ColumnHeader();
      this.mClmSuccessfullItems = new ColumnHeader();
      this.mClmLevels = new ColumnHeader();
      this.splitter1 = new Splitter();
      this.groupBox1 = new GroupBox();
      this.mTabControlJob = new TabControl();
      this.mTabDownloads = new TabPage("Downloads");
      this.mDownloadsListView2 = new WebRipperControls.FlickerFreeListView();
      this.mDownloadStatus = new ColumnHeader();
      this.mAddress = new ColumnHeader();
      this.mProgress = new ColumnHeader();
      this.mTabPictures = new TabPage("Pictures");
      this.mPictureList = new ListView();
      this.mTabSpider = new TabPage("Spider");
      this.mSpiderList = new WebRipperControls.FlickerFreeListView();
      this.columnHeader1 = new ColumnHeader();
      this.columnHeader2 = new ColumnHeader();
      this.mTabErrors = new TabPage("Errors");
      this.mTxtErrors = new TextBox();
      this.splitter2 = new Splitter();
      this.groupBox2 = new GroupBox();
      this.mJobIconBox = new PictureBox();
      this.mLblSelectedJobName = new Label();
      this.mPicPreview = new WebRipperControls.SSImageBox();
      this.mLogoBox = new PictureBox();
      this.mStatusBar = new StatusBar();
      this.mTotalMbDownloaded = new StatusBarPanel();
      this.mKbsAllJobs = new StatusBarPanel();
      this.mStatus = new StatusBarPanel();
      this.mGuiUpdateTimer = new Timer(this.components);
      this.mMaintenanceTimer = new Timer(this.components);
      this.mToolTip = new ToolTip(this.components);
      this.mHelpProvider = new HelpProvider();
      this.mProjectLoadDialog = new OpenFileDialog();
      this.SuspendLayout();
      // 
      // menus
      // 
      this.mMnuNewJob.MenuItems.AddRange(new MenuItem[] {
        new MenuItem("&Targeted rip...", new EventHandler(this.mNewTargetedRipJob_Click)),
        new MenuItem("&Search rip...", new EventHandler(this.mNewSearchRipJob_Click))});
      this.mMnuFileMain.MenuItems.AddRange(new MenuItem[] { this.mMnuNewJob, this.menuItem1, this.mMnuExit });
      this.mMnuJobMain.MenuItems.AddRange(new MenuItem[] { this.mnuPauseJobs, this.mnuResumeJobs, this.mnuClearJobs });
      this.mnuToolsMain.MenuItems.AddRange(new MenuItem[] { this.mnuOpenDownloadFolder, this.mnuEmptyDownloadFolder, this.mnuSafeSearch, this.menuItem2, this.mMnuPreferences });
      this.mnuHelpMain.MenuItems.AddRange(new MenuItem[] { this.mnuAbout });
      this.mMainMenu.MenuItems.AddRange(new MenuItem[] { this.mMnuFileMain, this.mMnuJobMain, this.mnuToolsMain, this.mnuHelpMain });
      this.mNewJobContextMenu.MenuItems.AddRange(new MenuItem[] { this.mNewTargetedRipJob, this.mNewSearchRipJob });
      this.mItemCancelJob.MenuItems.AddRange(new MenuItem[] { this.mItemCancel, this.mItemCancelScanner });
      this.mItemMenu.MenuItems.AddRange(new MenuItem[] { this.mItemPause, this.mItemResume, this.mItemCancelJob,
        this.menuItem4, this.mItemShowDownloaded, this.mItemRemoveDownloadedFiles, this.menuItem3, this.mMnuStopRemove, this.mMnuStopRemoveDelete });
      this.mItemMenu.Popup += new EventHandler(this.mItemMenu_Popup);
      this.mImageContextMenu.MenuItems.AddRange(new MenuItem[] { this.mMnuItemOpenOriginatingWebPage, this.mMnuLaunchExternalViewer, this.mMnuDelete });
      // 
      // mToolBar
      // 
      this.mBtnNewJob.Style = ToolBarButtonStyle.DropDownButton;
      this.mBtnNewJob.DropDownMenu = this.mNewJobContextMenu;
      this.mBtnNewJob.ToolTipText = "New job";
      this.divider1.Style = ToolBarButtonStyle.Separator;
      this.divider2.Style = ToolBarButtonStyle.Separator;
      this.divider3.Style = ToolBarButtonStyle.Separator;
      this.mBtnPauseAll.ToolTipText = "Pause all jobs";
      this.mBtnResume.ToolTipText = "Resume all jobs";
      this.mBtnDelete.ToolTipText = "Clear finished jobs";
      this.mBtnShowDownloads.ToolTipText = "Open download folder";
      this.mBtnDeleteDownloads.ToolTipText = "Empty download folder";
      this.mSafeButton.Style = ToolBarButtonStyle.ToggleButton;
      this.mSafeButton.ToolTipText = "Safe search";
      this.mToolBar.Appearance = ToolBarAppearance.Flat;
      this.mToolBar.Buttons.AddRange(new ToolBarButton[] { this.mBtnNewJob, this.divider1, this.mBtnPauseAll, this.mBtnResume, this.mBtnDelete,
        this.divider2, this.mBtnShowDownloads, this.mBtnDeleteDownloads, this.divider3, this.mSafeButton });
      this.mToolBar.ImageList = this.mIconList;
      this.mToolBar.ShowToolTips = true;
      this.mToolBar.TextAlign = ToolBarTextAlign.Right;
      this.mToolBar.ButtonClick += new ToolBarButtonClickEventHandler(this.mToolBar_ButtonClick);
      this.mToolBar.ButtonDropDown += new ToolBarButtonClickEventHandler(this.mToolBar_ButtonDropDown);
      // 
      // mLstJobList
      // 
      this.mClmJobName.Text = "Job";
      this.mClmJobName.Width = 160;
      this.mClmTotalItems.Text = "Total";
      this.mClmRemainingItems.Text = "Remaining";
      this.mClmFailedItems.Text = "Failed";
      this.mClmStatus.Text = "Status";
      this.mClmStatus.Width = 160;
      this.mClmPagesScanned.Text = "Pages scanned";
      this.mClmPagesFound.Text = "Pages found";
      this.mClmSkippedItems.Text = "Skipped";
      this.mClmSuccessfullItems.Text = "Successful";
      this.mClmLevels.Text = "Levels";
      this.mLstJobList.Columns.AddRange(new ColumnHeader[] { this.mClmJobName, this.mClmTotalItems, this.mClmRemainingItems, this.mClmFailedItems,
        this.mClmStatus, this.mClmPagesScanned, this.mClmPagesFound, this.mClmSkippedItems, this.mClmSuccessfullItems, this.mClmLevels });
      this.mLstJobList.ContextMenu = this.mItemMenu;
      this.mLstJobList.Dock = DockStyle.Top;
      this.mLstJobList.FullRowSelect = true;
      this.mLstJobList.HideSelection = false;
      this.mLstJobList.MultiSelect = false;
      this.mLstJobList.Height = 160;
      this.mLstJobList.View = View.Details;
      this.mLstJobList.Resize += new EventHandler(this.mLstJobList_Resize);
      this.mLstJobList.SelectedIndexChanged += new EventHandler(this.mLstJobList_SelectedIndexChanged);
      this.splitter1.Dock = DockStyle.Top;
      // 
      // job tabs
      // 
      this.mDownloadStatus.Text = "Status";
      this.mDownloadStatus.Width = 120;
      this.mAddress.Text = "Address";
      this.mAddress.Width = 360;
      this.mProgress.Text = "Progress";
      this.mDownloadsListView2.Columns.AddRange(new ColumnHeader[] { this.mDownloadStatus, this.mAddress, this.mProgress });
      this.mDownloadsListView2.Dock = DockStyle.Fill;
      this.mDownloadsListView2.FullRowSelect = true;
      this.mDownloadsListView2.View = View.Details;
      this.mDownloadsListView2.SelectedIndexChanged += new EventHandler(this.mDownloadsListView2_SelectedIndexChanged);
      this.mTabDownloads.Controls.Add(this.mDownloadsListView2);
      this.mPictureList.ContextMenu = this.mImageContextMenu;
      this.mPictureList.Dock = DockStyle.Fill;
      this.mPictureList.MultiSelect = false;
      this.mPictureList.View = View.List;
      this.mPictureList.SelectedIndexChanged += new EventHandler(this.mPictureList_SelectedIndexChanged);
      this.mTabPictures.Controls.Add(this.mPictureList);
      this.columnHeader1.Text = "Address";
      this.columnHeader1.Width = 360;
      this.columnHeader2.Text = "Status";
      this.columnHeader2.Width = 120;
      this.mSpiderList.Columns.AddRange(new ColumnHeader[] { this.columnHeader1, this.columnHeader2 });
      this.mSpiderList.Dock = DockStyle.Fill;
      this.mSpiderList.FullRowSelect = true;
      this.mSpiderList.View = View.Details;
      this.mTabSpider.Controls.Add(this.mSpiderList);
      this.mTxtErrors.Dock = DockStyle.Fill;
      this.mTxtErrors.Multiline = true;
      this.mTxtErrors.ReadOnly = true;
      this.mTxtErrors.ScrollBars = ScrollBars.Both;
      this.mTabErrors.Controls.Add(this.mTxtErrors);
      this.mTabControlJob.Controls.AddRange(new Control[] { this.mTabDownloads, this.mTabPictures, this.mTabSpider, this.mTabErrors });
      this.mTabControlJob.Dock = DockStyle.Fill;
      this.mTabControlJob.SelectedIndexChanged += new EventHandler(this.mTabControlJob_SelectedIndexChanged);
      this.groupBox1.Controls.Add(this.mTabControlJob);
      this.groupBox1.Dock = DockStyle.Fill;
      // 
      // preview
      // 
      this.mJobIconBox.Location = new Point(8, 16);
      this.mJobIconBox.Size = new Size(16, 16);
      this.mJobIconBox.SizeMode = PictureBoxSizeMode.StretchImage;
      this.mLblSelectedJobName.Location = new Point(32, 16);
      this.mLblSelectedJobName.Size = new Size(216, 16);
      this.mPicPreview.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
      this.mPicPreview.Location = new Point(8, 40);
      this.mPicPreview.Size = new Size(240, 200);
      this.mToolTip.SetToolTip(this.mPicPreview, "The newest picture; double-click to open it");
      this.mPicPreview.Click += new EventHandler(this.mPicPreview_Click);
      this.mPicPreview.DoubleClick += new EventHandler(this.mPicPreview_DoubleClick);
      this.mLogoBox.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
      this.mLogoBox.Image = ((Image)(resources.GetObject("mLogoBox.Image")));
      this.mLogoBox.Location = new Point(8, 248);
      this.mLogoBox.Size = new Size(240, 40);
      // Sized before its controls are added, so their anchors keep the margins laid out above.
      this.groupBox2.Size = new Size(256, 296);
      this.groupBox2.Controls.AddRange(new Control[] { this.mJobIconBox, this.mLblSelectedJobName, this.mPicPreview, this.mLogoBox });
      this.groupBox2.Dock = DockStyle.Right;
      this.splitter2.Dock = DockStyle.Right;
      // 
      // mStatusBar
      // 
      this.mTotalMbDownloaded.AutoSize = StatusBarPanelAutoSize.Contents;
      this.mKbsAllJobs.AutoSize = StatusBarPanelAutoSize.Contents;
      this.mStatus.AutoSize = StatusBarPanelAutoSize.Spring;
      this.mStatusBar.Panels.AddRange(new StatusBarPanel[] { this.mTotalMbDownloaded, this.mKbsAllJobs, this.mStatus });
      this.mStatusBar.ShowPanels = true;
      this.mStatusBar.PanelClick += new StatusBarPanelClickEventHandler(this.mStatusBar_PanelClick);
      // 
      // timers
      // 
      this.mGuiUpdateTimer.Interval = 500;
      this.mGuiUpdateTimer.Enabled = true;
      this.mGuiUpdateTimer.Tick += new EventHandler(this.mGuiUpdateTimer_Tick);
      this.mMaintenanceTimer.Interval = 60000;
      this.mMaintenanceTimer.Enabled = true;
      this.mMaintenanceTimer.Tick += new EventHandler(this.mMaintenanceTimer_Tick);
      // 
      // WebRipperMainWindow
      // 
      this.AllowDrop = true;
      this.ClientSize = new Size(900, 600);
      this.Controls.AddRange(new Control[] { this.groupBox1, this.splitter2, this.groupBox2, this.splitter1, this.mLstJobList, this.mToolBar, this.mStatusBar });
      this.Icon = ((Icon)(resources.GetObject("$this.Icon")));
      this.Menu = this.mMainMenu;
      this.Name = "WebRipperMainWindow";
      this.Text = "WebRipper";
      this.Closing += new System.ComponentModel.CancelEventHandler(this.WebRipperMainWindow_Closing);
      this.DragDrop += new DragEventHandler(this.WebRipperMainWindow_DragDrop);
      this.DragEnter += new DragEventHandler(this.WebRipperMainWindow_DragEnter);
      this.Load += new EventHandler(this.WebRipperMainWindow_Load);
      this.Activated += new EventHandler(this.WebRipperMainWindow_Activated);
      this.ResumeLayout(false);
    }
    #endregion
  }
}
