/*
 * The main window runs rip jobs through a JobControl and shows the selected job's downloads,
 * pictures, scanner pages and logged errors in tabs. A GUI timer drives most of the work. On each
 * tick it closes the splash, refreshes every job's list row, updates the status bar and toolbar,
 * starts the next queued job, autosaves, refreshes the preview and updates whichever tab is
 * visible. Selecting a job moves the event handlers from the previous job to the new one, and each
 * handler ignores events whose sender is not the selected job. New jobs come from a dialog whose
 * kind is chosen by mTargetedRipJob and which can be seeded with a dropped address. The exit path
 * runs once, whether it starts from the menu, from Closing or from Dispose.
 */
using System;
using System.IO;
using System.Drawing;
using System.Collections;
using System.IO.Compression;
using System.ComponentModel;
using System.Windows.Forms;
using System.Threading;
using System.Diagnostics;

namespace WebRipper
{
  public partial class WebRipperMainWindow : System.Windows.Forms.Form
  {
    /// <summary>
    /// Set by checkSplash on the first tick, which is also when the tick interval drops to 100 ms.
    /// </summary>
    private  bool splashClosed=false;
    /// <summary>
    /// Becomes true only on a tick where the donation request is enabled and the usage count is a
    /// multiple of 20. Until then the check repeats on every tick.
    /// </summary>
    private bool usageCountChecked=false;
    /// <summary>
    /// Chooses the kind of dialog mMnuNewJob_Click opens. The new-job menu items and the address
    /// drop set it just before the dialog opens.
    /// </summary>
    private bool mTargetedRipJob=false;

    private System.Windows.Forms.MainMenu mMainMenu;
    /// <summary>
    /// The job whose events are hooked and whose data fills the tabs. It is null when no job is
    /// selected, and the tick then clears all three lists.
    /// </summary>
    private  WebRipperJob mSelectedJob=null;

    /// <summary>
    /// Text from the last drop onto the window. mMnuNewJob_Click passes it to the next dialog and
    /// clears it at once, whether or not that dialog ends with OK.
    /// </summary>
    private  string mDragDropURL=null;
    private  System.EventHandler mURLDroppedEventHandler;
    private  System.Windows.Forms.MenuItem mMnuExit;
    private  System.Windows.Forms.MenuItem mMnuNewJob;
    /// <summary>
    /// These delegates are kept in fields so that the same instances added to a job can be removed
    /// from it when the selection changes. Removing a different delegate instance would leave the
    /// old job hooked.
    /// </summary>
    private System.EventHandler mPictureDownloadedEventHandler;
    private System.EventHandler mPageScannedEventHandler;
    private System.EventHandler mNewPageScannerEventHandler;
    private System.EventHandler mJobIconDownloadedEventHandler;
    /// <summary>
    /// Set by the first run of the exit handler, so that it runs once.
    /// </summary>
    private bool mExiting=false;

    /// <summary>
    /// Holds every job. The window reads jobs by index, and the tick asks it to start the next
    /// queued job.
    /// </summary>
    private JobControl mJobControl;

    private System.Windows.Forms.Splitter splitter1;
    private System.Windows.Forms.HelpProvider mHelpProvider;
    private System.Windows.Forms.Splitter splitter2;
    private System.Windows.Forms.ContextMenu mImageContextMenu;
    private System.Windows.Forms.MenuItem mMnuItemOpenOriginatingWebPage;
    private System.Windows.Forms.MenuItem mMnuDelete;
    private System.Windows.Forms.MenuItem mMnuLaunchExternalViewer;
    private WebRipperControls.FlickerFreeListView mSpiderList;
    private System.Windows.Forms.ColumnHeader columnHeader1;
    private System.Windows.Forms.ColumnHeader columnHeader2;
    private System.Windows.Forms.MenuItem mItemRemoveDownloadedFiles;
    private System.Windows.Forms.MenuItem menuItem4;
    private System.Windows.Forms.MenuItem mMnuStopRemove;
    private System.Windows.Forms.MenuItem mMnuStopRemoveDelete;
    private System.Windows.Forms.StatusBarPanel mTotalMbDownloaded;
    private System.Windows.Forms.StatusBarPanel mKbsAllJobs;
    private System.Windows.Forms.StatusBarPanel mStatus;
    private System.Windows.Forms.GroupBox groupBox1;
    private System.Windows.Forms.TabControl mTabControlJob;
    private System.Windows.Forms.TabPage mTabDownloads;
    private WebRipperControls.FlickerFreeListView mDownloadsListView2;
    private System.Windows.Forms.TabPage mTabPictures;
    private System.Windows.Forms.ListView mPictureList;
    private System.Windows.Forms.TabPage mTabErrors;
    private System.Windows.Forms.TextBox mTxtErrors;
    private System.Windows.Forms.ColumnHeader mDownloadStatus;
    private System.Windows.Forms.ColumnHeader mAddress;
    private System.Windows.Forms.ColumnHeader mProgress;
    private System.Windows.Forms.PictureBox mJobIconBox;
    private System.Windows.Forms.Label mLblSelectedJobName;
    private WebRipperControls.SSImageBox mPicPreview;
    private System.Windows.Forms.MenuItem mItemCancelJob;
    private System.Windows.Forms.MenuItem mItemCancelScanner;
    private System.Windows.Forms.Timer mMaintenanceTimer;
    private System.Windows.Forms.MenuItem mMnuOnlineHelp;
    private System.Windows.Forms.MenuItem menuItem3;
    private System.Windows.Forms.MenuItem mMnuNewVersion;
    private System.Windows.Forms.PictureBox mLogoBox;
    private System.Windows.Forms.TabPage mTabSpider;
    /// <summary>
    /// The bitmap copy currently in the preview. The window owns it and disposes it only after the
    /// preview has been given something else.
    /// </summary>
    private Image mPreviewImg=null;
    private Image mLogoImg=null;
    /// <summary>
    /// Shown in the job icon box when the selected job has no favicon.
    /// </summary>
    private Icon mWebRipperIcon=null;
    /// <summary>
    /// Path of the picture in the preview, or null while the logo is shown. Double-clicking the
    /// preview opens this path.
    /// </summary>
    private string mLastPreviewPic=null;
    /// <summary>
    /// Newest picture already previewed automatically, so the same file is not reloaded on every
    /// tick.
    /// </summary>
    private string mLastNewestPic=null;

    private SiteScanner mSiteScanner=null;
    private int mLastSelectedItem=0;
    /// <summary>
    /// Starts at MinValue, so the first tick with autosave enabled saves at once.
    /// </summary>
    private DateTime lastSaveTime=DateTime.MinValue;
    
    FilterManager mFilterManager=null;

    public void setFilters(FilterManager aFilterManager)
    {
      mFilterManager=aFilterManager;
    }
    
    private Splash mSplash=null;

    /// <summary>
    /// Appends a row for the selected job's last downloaded picture. The file name is the row text
    /// and the full path goes into Tag, which preview, delete and launch later read. Events from
    /// other jobs are ignored.
    /// </summary>
    public void onPictureDownloaded(object sender, EventArgs e)
    {
      if( sender==mSelectedJob )
      {
        FileInfo info=new FileInfo(mSelectedJob.getLastDownloadedPictureFileName());
        ListViewItem item=new ListViewItem(info.Name);
        item.Tag=info.FullName;
        mPictureList.Items.Add(item);
      }
    }
    
    
    /// <summary>
    /// Also called directly when a job is selected, so its icon shows without waiting for the
    /// event. The window's own icon stands in when the job has none.
    /// </summary>
    public void onJobIconDownloaded(object sender, EventArgs e)
    {
      if(sender==mSelectedJob)
      {
        Icon icon=mSelectedJob.getFavoriteIcon();
        if( icon==null )
        {
          icon=mWebRipperIcon;
        }
        mJobIconBox.Image=icon.ToBitmap();
      }
    }


    /// <summary>
    /// The sender is matched against each row's Tag, the downloader that addNewSpiderToList stored
    /// there. Rows are walked from the end so RemoveAt does not shift rows not yet visited. Nothing
    /// happens while the spider tab is hidden.
    /// </summary>
    public void onPageScanned(object sender, EventArgs e)
    {
      if( mTabSpider.Visible && sender!=null)
      {
        for(int i=mSpiderList.Items.Count-1; i>=0; i--)
        {
          ListViewItem item=mSpiderList.Items[i];
          if(item!=null && item.Tag.Equals(sender))
          {
            mSpiderList.Items.RemoveAt(i);
          }
        }
      }
    }


    /// <summary>
    /// The sender is cast to HttpDownloader, so this handler suits only scanner events. While the
    /// tab is hidden it does nothing, and the tick fills the tab again when the tab shows with an
    /// empty list.
    /// </summary>
    public void onNewPageScanner(object sender, EventArgs e)
    {
      if( mTabSpider.Visible )
      {
        addNewSpiderToList((HttpDownloader)sender);
      }
    }


    /// <summary>
    /// Rebuilds the tab from the job's list of picture paths, giving each row the same name and
    /// path layout that onPictureDownloaded uses. The result is an empty list when no job is
    /// selected or the job has no list.
    /// </summary>
    public void refillPicturesTab()
    {
      mPictureList.Items.Clear();
      if( mSelectedJob!=null )
      {
        ArrayList pictures=mSelectedJob.getDownloadedPictures();
        if( pictures!=null )
        {
          for(int i=0; i<pictures.Count; i++)
          {
            FileInfo info=new FileInfo((string)pictures[i]);
            ListViewItem item=new ListViewItem(info.Name);
            item.Tag=info.FullName;
            mPictureList.Items.Add(item);
          }
        }
      }
    }


    /// <summary>
    /// If jobs remain, the exit handler runs first. It returns at once if exiting has already
    /// begun. The GUI timer is disabled before the components are disposed.
    /// </summary>
    protected override void Dispose( bool disposing )
    {
      if(mJobControl.getJobCount()>0)
      {
        mMnuExit_Click(null, null);
      }

      if( disposing )
      {
        if( components != null )
        {
          mGuiUpdateTimer.Enabled=false;
          components.Dispose();
        }
      }
      base.Dispose( disposing );
    }

    /// <summary>
    /// Required designer variable.
    /// </summary>
    private System.ComponentModel.IContainer components;
    private System.Windows.Forms.ListView mLstJobList;
    private System.Windows.Forms.ColumnHeader mClmJobName;
    private System.Windows.Forms.ColumnHeader mClmTotalItems;
    private System.Windows.Forms.ColumnHeader mClmRemainingItems;
    private System.Windows.Forms.Timer mGuiUpdateTimer;
    private System.Windows.Forms.ToolBar mToolBar;
    private System.Windows.Forms.ToolBarButton mBtnNewJob;
    private System.Windows.Forms.ToolBarButton mBtnPauseAll;
    private System.Windows.Forms.ToolBarButton mBtnResume;
    private System.Windows.Forms.ToolBarButton mBtnDelete;
    private System.Windows.Forms.ImageList mIconList;
    private System.Windows.Forms.ColumnHeader mClmFailedItems;
    private System.Windows.Forms.ColumnHeader mClmStatus;
    private System.Windows.Forms.ColumnHeader mClmPagesScanned;
    private System.Windows.Forms.ColumnHeader mClmPagesFound;
    private System.Windows.Forms.StatusBar mStatusBar;
    private System.Windows.Forms.ColumnHeader mClmSkippedItems;
    private System.Windows.Forms.ColumnHeader mClmSuccessfullItems;
    private System.Windows.Forms.MenuItem mMnuPreferences;
    private System.Windows.Forms.ColumnHeader mClmLevels;
    private System.Windows.Forms.ContextMenu mItemMenu;
    private System.Windows.Forms.MenuItem mItemPause;
    private System.Windows.Forms.MenuItem mItemResume;
    private System.Windows.Forms.MenuItem mItemCancel;

    public System.Windows.Forms.OpenFileDialog mProjectLoadDialog;
    private System.Windows.Forms.GroupBox groupBox2;
    private System.Windows.Forms.ToolBarButton mBtnShowDownloads;
    private System.Windows.Forms.ToolBarButton mBtnDeleteDownloads;
    private System.Windows.Forms.ToolBarButton mSafeButton;
    private System.Windows.Forms.ToolBarButton divider1;
    private System.Windows.Forms.ToolBarButton divider2;
    private System.Windows.Forms.ToolBarButton divider3;
    private System.Windows.Forms.MenuItem mMnuFileMain;
    private System.Windows.Forms.MenuItem mMnuJobMain;
    private System.Windows.Forms.MenuItem mnuHelpMain;
    private System.Windows.Forms.MenuItem mnuPauseJobs;
    private System.Windows.Forms.MenuItem mnuResumeJobs;
    private System.Windows.Forms.MenuItem mnuClearJobs;
    private System.Windows.Forms.MenuItem mnuToolsMain;
    private System.Windows.Forms.MenuItem mnuOpenDownloadFolder;
    private System.Windows.Forms.MenuItem mnuEmptyDownloadFolder;
    private System.Windows.Forms.MenuItem mnuHelp;
    private System.Windows.Forms.MenuItem mnuAbout;
    private System.Windows.Forms.MenuItem mnuSafeSearch;
    private System.Windows.Forms.ToolTip mToolTip;
    private System.Windows.Forms.ContextMenu mNewJobContextMenu;
    private System.Windows.Forms.MenuItem mNewTargetedRipJob;
    private System.Windows.Forms.MenuItem mNewSearchRipJob;
    private System.Windows.Forms.MenuItem menuItem1;
    private System.Windows.Forms.MenuItem menuItem2;
    private System.Windows.Forms.MenuItem mItemShowDownloaded;

    private void setStatusText(string aText)
    {
      mStatus.Text=aText;
    }

    /// <summary>
    /// Runs its body only on the first call. It closes the splash, raises the window and switches
    /// the tick to 100 ms.
    /// </summary>
    private void checkSplash()
    {
      if( !splashClosed )
      {
        Splash.closeSplash();
        splashClosed=true;
        this.BringToFront();
        mGuiUpdateTimer.Interval=100;
      }
    }

    /// <summary>
    /// Called by the tick only with a selected job. List rows are cast to HttpDownloader and the
    /// downloaders are added as rows, so downloaders are list items themselves. Finished ones are
    /// removed first, then every current downloader missing from the list is added and each one
    /// redraws its row. Once the job has finished, the list is cleared unless the job is paused.
    /// </summary>
    private void updateDownloadsTab()
    {
      if( mSelectedJob!=null && !mSelectedJob.isJobFinished() )
      {
        for(int i=mDownloadsListView2.Items.Count-1; i>=0; i--)
        {
          HttpDownloader listedDownloader=(HttpDownloader)mDownloadsListView2.Items[i];
          if(listedDownloader.isFinished())
          {
            mDownloadsListView2.Items.Remove(listedDownloader);
          }
        }
        // Slots that return null are skipped.
        int count=mSelectedJob.getDownloadThreadCount();
        HttpDownloader downloader=null;
        for(int i=0; i<count; i++)
        {
          if(i<count)
          {
            downloader=mSelectedJob.getDownloader(i);
          }
          if(downloader!=null)
          {
            if( !mDownloadsListView2.Items.Contains(downloader) )
            {
              mDownloadsListView2.Items.Add(downloader);
            }
            downloader.updateListViewItem();
          }
        }
      }
      else if( !mSelectedJob.isPaused() )
      {
        mDownloadsListView2.Items.Clear();
      }
    }


    /// <summary>
    /// Refills the tab only while it is empty. After that, new pictures arrive as rows through the
    /// picture event.
    /// </summary>
    private void updatePicturesTab()
    {
      if( mPictureList.Items.Count==0 )
      {
        refillPicturesTab();                
      }
    }


    private void updateJobInfo()
    {
      for(int i=0; i<mJobControl.getJobCount();i++)
      {
        mJobControl.getJob(i).updateListViewItem();
      }
    }
    
    
    /// <summary>
    /// The first pass fills an empty list from the scanner's current downloads. Later passes update
    /// each row's status column and drop rows whose downloader the scanner no longer reports a
    /// status for. The walk runs backwards so RemoveAt is safe.
    /// </summary>
    private void updateSpiderTab()
    {
      SiteScanner scanner=mSelectedJob.getSiteScanner();
      if(scanner!=null)
      {
        if(mSpiderList.Items.Count==0 )
        {
          ArrayList downloaders=scanner.getCurrentDownloads();
          if( downloaders!=null )
          {
            for(int i=0; i<downloaders.Count; i++)
            {
              HttpDownloader downloader=(HttpDownloader)downloaders[i];
              addNewSpiderToList(downloader);
            }
          }
        }
        else
        {
          for(int i=mSpiderList.Items.Count-1; i>=0;i--)
          {
            ListViewItem item=mSpiderList.Items[i];
            HttpDownloader downloader=(HttpDownloader)item.Tag;
            String status=scanner.getScannerStatus(downloader);
            if(status!=null)
            {
              item.SubItems[1].Text=status;
            }
            else
            {
              mSpiderList.Items.RemoveAt(i);
            }
          }
        }
      }
    }


    /// <summary>
    /// With no job rows, all three buttons are off. Otherwise pause and resume are the opposite of
    /// each other, following whether the jobs are paused, and delete needs at least one finished
    /// job.
    /// </summary>
    private void updateToolBarButtonStatus()
    {
      if( mLstJobList.Items.Count==0 )
      {
        mBtnPauseAll.Enabled=false;
        mBtnResume.Enabled=false;
        mBtnDelete.Enabled=false;
      }
      else
      {
        mBtnPauseAll.Enabled=!mJobControl.isJobsPaused();
        mBtnResume.Enabled=mJobControl.isJobsPaused();
        mBtnDelete.Enabled=mJobControl.isAnyJobFinished();
      }
    }


    /// <summary>
    /// With a usage count of 40 this refreshes once and stops checking; with 41 the check repeats
    /// on every tick.
    /// </summary>
    private void mGuiUpdateTimer_Tick(object sender, EventArgs e)
    {
      if( !usageCountChecked )
      {
        if( !ConfigurationManager.get().getDonationRequestDisabled() )
        {
          if( ConfigurationManager.get().getUsageCount() % 20 == 0)
          {
            this.Refresh();
						usageCountChecked=true;
          }
        }
      }

      // Job rows and the status bar update before the preview and tabs, and startNextJob runs once
      // per tick inside performGeneralUpdate.
      checkSplash();
      updateJobInfo();
      performGeneralUpdate();
      performAutoSave();
      updatePreviewPicture();
      
      // The log text is copied only when it differs, so the text box is not rewritten on every
      // tick.
      if( mTabErrors.Visible && !mTxtErrors.Text.Equals(FileLogger.get().getErrorString()) )
      {
        mTxtErrors.Text=FileLogger.get().getErrorString();
      }
      
      // Only the visible tab is updated; the others catch up when they are shown.
      if( mSelectedJob!=null )
      {
        if( mTabDownloads.Visible )
        {
          updateDownloadsTab();
        }
        else if( mTabPictures.Visible )
        {
          updatePicturesTab();
        }
        else if( mTabSpider.Visible )
        {
          updateSpiderTab();
        }
      }
      else
      {
        mDownloadsListView2.Items.Clear();
        mPictureList.Items.Clear();
        mSpiderList.Items.Clear();
      }
    }


    private void mMnuPreferences_Click(object sender, System.EventArgs e)
    {
      Preferences preferences=new Preferences();
      // Settings are read into the dialog before it is shown.
      preferences.readSettings();
      preferences.ShowDialog();
    }


    /// <summary>
    /// Pause and resume are enabled opposite to each other, following the job's paused state.
    /// Cancel needs a working job, and removing files needs a finished one. With no job selected,
    /// every item is off.
    /// </summary>
    private void mItemMenu_Popup(object sender, System.EventArgs e)
    {
      if( mSelectedJob!=null )
      {
        if( mSelectedJob!=null )
        {
          if( !mSelectedJob.isPaused() )
          {
            mItemPause.Enabled=true;
          }
          else
          {
            mItemPause.Enabled=false;
          }

          if( mSelectedJob.isPaused() )
          {
            mItemResume.Enabled=true;
          }
          else
          {
            mItemResume.Enabled=false;
          }
          
          if( mSelectedJob.isWorking() )
          {
            mItemCancel.Enabled=true;
          }
          else
          {
            mItemCancel.Enabled=false;
          }
          mItemShowDownloaded.Enabled=true;
          mItemRemoveDownloadedFiles.Enabled=mSelectedJob.isJobFinished();
        }
      }
      else
      {
        mLastSelectedItem=-1;
        mItemPause.Enabled=false;
        mItemResume.Enabled=false;
        mItemCancel.Enabled=false;
        mItemShowDownloaded.Enabled=false;
        mItemRemoveDownloadedFiles.Enabled=false;
      }
    }

    private void mItemPause_Click(object sender, System.EventArgs e)
    {
      if( mSelectedJob!=null )
      {
        mSelectedJob.pause();
      }
    }

    private void mItemResume_Click(object sender, System.EventArgs e)
    {
      if( mSelectedJob!=null )
      {
        mSelectedJob.resume();
      }
    }


    private void mItemCancel_Click(object sender, System.EventArgs e)
    {
      if( mSelectedJob!=null )
      {
        mSelectedJob.cancelJob();
      }
    }

	private void WebRipperMainWindow_Activated(object sender, System.EventArgs e)
	{
	
	}

    /// <summary>
    /// Opens the previewed file with the shell's default program. Nothing happens while the logo is
    /// shown.
    /// </summary>
    private void mPicPreview_DoubleClick(object sender, System.EventArgs e)
    {
      if( mLastPreviewPic!=null && mLastPreviewPic.Length>0 )
      {
        System.Diagnostics.Process.Start(mLastPreviewPic);
      }
    }


    public void setSplashScreen(Splash splash)
    {
      mSplash=splash;
    }


    private void mnuPauseJobs_Click(object sender, System.EventArgs e)
    {
      mJobControl.pauseAll();
    }

    private void mnuResumeJobs_Click(object sender, System.EventArgs e)
    {
      mJobControl.resume();
    }

    /// <summary>
    /// Finished jobs are removed from the end backwards so that each removal leaves the indices of
    /// unvisited jobs unchanged.
    /// </summary>
    private void mnuClearJobs_Click(object sender, System.EventArgs e)
    {
      for(int i=mJobControl.getJobCount()-1;i>=0;i--)
      {
        if(mJobControl.getJob(i).isJobFinished())
        {
          mJobControl.removeJob(i);
        }
      }

    }

    private void mnuAbout_Click(object sender, System.EventArgs e)
    {
      About about=new About();
      about.ShowDialog();
    }

    private void mToolBar_ButtonDropDown(object sender, System.Windows.Forms.ToolBarButtonClickEventArgs e)
    {
    }

    /// <summary>
    /// The flag must be set before the dialog opens, because mMnuNewJob_Click reads it.
    /// </summary>
    private void mNewTargetedRipJob_Click(object sender, System.EventArgs e)
    {
      mTargetedRipJob=true;
      mMnuNewJob_Click(null, e);
    }

    private void mNewSearchRipJob_Click(object sender, System.EventArgs e)
    {
      mTargetedRipJob=false;
      mMnuNewJob_Click(null, null);
    }


    /// <summary>
    /// Routes window closing through the single exit path, which saves and then ends the program.
    /// </summary>
    private void WebRipperMainWindow_Closing(object sender, System.ComponentModel.CancelEventArgs e)
    {
      mMnuExit_Click(this, null);
    }


    /// <summary>
    /// Only text data is taken. The dropped text becomes the address for the next dialog, and the
    /// window comes to the front before the handler runs through Invoke on the window's thread.
    /// </summary>
    private void WebRipperMainWindow_DragDrop(object sender, DragEventArgs e)
    {
      if( e.Data.GetDataPresent(DataFormats.Text, true) )
      {
        e.Effect=DragDropEffects.None;
        mDragDropURL=(string)e.Data.GetData(DataFormats.Text, true);
        this.BringToFront();
        this.Invoke(mURLDroppedEventHandler);
      }
    }

	private void WebRipperMainWindow_Load(object sender, System.EventArgs e)
	{
      
	}

	private void mDownloadsListView2_SelectedIndexChanged(object sender, System.EventArgs e)
	{
		
	}

	private void mStatusBar_PanelClick(object sender, System.Windows.Forms.StatusBarPanelClickEventArgs e)
	{
	
	}

	private void mTabControlJob_SelectedIndexChanged(object sender, System.EventArgs e)
	{
	
	}

	private void mPicPreview_Click(object sender, System.EventArgs e)
	{
	
	}


    /// <summary>
    /// The first column takes the space the other columns leave, less 5. A 600-pixel list whose
    /// other columns total 400 gives the first column 195.
    /// </summary>
    private void mLstJobList_Resize(object sender, System.EventArgs e)
    {
      int width=0;
      for(int i=1; i<mLstJobList.Columns.Count;i++)
      {
        width+=mLstJobList.Columns[i].Width;
      }
      mLstJobList.Columns[0].Width=mLstJobList.Width+(-5-width);
    }

    private void mItemCancelScanner_Click(object sender, System.EventArgs e)
    {
      if( mSelectedJob!=null )
      {
        mSelectedJob.abortScanning();
      }
    }

    /// <summary>
    /// Runs cleanEmptyFolders for each job that has not finished; finished jobs are skipped.
    /// </summary>
    private void mMaintenanceTimer_Tick(object sender, System.EventArgs e)
    {
      for(int i=0; i < mJobControl.getJobCount(); i++)
      {
        WebRipperJob job=mJobControl.getJob(i);
        if( job.isJobFinished()==false )
        {
          job.cleanEmptyFolders();
        }
      }
    }

    private void mMnuDonation_Click(object sender, System.EventArgs e)
    {
    }

    /// <summary>
    /// The job is cancelled before it is removed, and the selection is cleared afterwards so later
    /// clicks and ticks see no job.
    /// </summary>
    private void mMnuStopRemove_Click(object sender, System.EventArgs e)
    {
      if( mSelectedJob!=null )
      {
        mSelectedJob.cancelJob();
        mJobControl.removeJob(mSelectedJob);
        mSelectedJob=null;
      }
    }

    private void mMnuStopRemoveDelete_Click(object sender, System.EventArgs e)
    {
      if( mSelectedJob!=null )
      {
        // The preview goes back to the logo first so it shows none of the files about to be
        // deleted.
        showLogoImage();
        mSelectedJob.cancelJob();
        mSelectedJob.deleteDownloadedFiles();
        mJobControl.removeJob(mSelectedJob);
        mSelectedJob=null;
      }
    }

    /// <summary>
    /// Acts only on a finished job. The files go, the job's picture list is cleared, and the tab is
    /// rebuilt from that cleared list.
    /// </summary>
    private void mItemRemoveDownloadedFiles_Click(object sender, System.EventArgs e)
    {
      if( mSelectedJob!=null && mSelectedJob.isJobFinished())
      {
        showLogoImage();
        mSelectedJob.deleteDownloadedFiles();
        mSelectedJob.clearDownloadedPictures();
        refillPicturesTab();
      }
    }

    private void mMnuItemOpenOriginatingWebPage_Click(object sender, System.EventArgs e)
    {
      if(mPictureList.SelectedIndices.Count > 0 )
      {
        ListViewItem item=mPictureList.SelectedItems[0];
        if(item!=null)
        {
          string filename=(string)item.Tag;
          // The row's Tag is the full path, which the scanner maps back to the page the picture
          // came from.
          Utility.openWebPage(mSelectedJob.getSiteScanner().getOriginatingWebPage(filename));
        }
      }
    }

    private void mMnuLaunchExternalViewer_Click(object sender, System.EventArgs e)
    {
      if(mPictureList.SelectedIndices.Count > 0 )
      {
        ListViewItem item=mPictureList.SelectedItems[0];
        if(item!=null)
        {
          Process.Start((string)item.Tag);
        }
      }
    }

    /// <summary>
    /// Saves the jobs when save-on-exit is set, saves the settings, stops the jobs and ends the
    /// program. Closing and Dispose call it too; it runs once.
    /// </summary>
    private void mMnuExit_Click(object sender, System.EventArgs e)
    {
      // Later calls, including any made while the program shuts down, return here at once.
      if( mExiting )
      {
        return;
      }
      mExiting=true;
      // Jobs are saved before they are cancelled, and the settings are saved on every exit whether
      // or not job saving is enabled.
      if( ConfigurationManager.get().getSaveOnExitEnabled() )
      {
        mJobControl.saveJobs();
      }
      ConfigurationManager.get().save();
      for(int i=0; i<mJobControl.getJobCount(); i++)
      {
        mJobControl.getJob(i).cancelJob();
      }
      Application.Exit();
    }

    /// <summary>
    /// Opens the new-job dialog for a targeted or a search rip, with a dropped address if there is
    /// one; on OK the job joins the queue and the job list.
    /// </summary>
    private void mMnuNewJob_Click(object sender, System.EventArgs e)
    {
      // The dialog kind follows mTargetedRipJob, and any dropped address is consumed by this one
      // dialog.
      NewJobDialog dialog=new NewJobDialog(mTargetedRipJob, mDragDropURL);
      mDragDropURL=null;
      if( dialog.ShowDialog(this)==DialogResult.OK )
      {
        mJobControl.addJob(dialog.getJob());
        // The job is added both to the control and as a list row, so selecting a row later hands
        // back the job itself.
        mLstJobList.Items.Add(dialog.getJob());
      }
    }

    /// <summary>
    /// A dropped address always opens the targeted dialog.
    /// </summary>
    private void onURLDropped(object sender, System.EventArgs e)
    {
      mTargetedRipJob=true;
      mMnuNewJob_Click(sender, e);
    }

    private void WebRipperMainWindow_DragEnter(object sender, DragEventArgs e)
    {
      if( e.Data.GetDataPresent(DataFormats.Text, true) )
      {
        // Copy is offered only for text, which is the only data DragDrop accepts.
        e.Effect=DragDropEffects.Copy;
      }
    }

    /// <summary>
    /// Job events arrive on the job's threads: the handler runs on the window's thread, and not
    /// once the window is gone.
    /// </summary>
    private EventHandler onWindowThread(EventHandler aHandler)
    {
      return delegate(object sender, EventArgs e)
      {
        try
        {
          if( IsHandleCreated && !IsDisposed )
          {
            Invoke(aHandler, new object[] { sender, e });
          }
        }
        catch( ObjectDisposedException )
        {
        }
      };
    }

    /// <summary>
    /// Lists a new picture unless the tick has listed it while the event waited.
    /// </summary>
    private void onNewPicture(object sender, EventArgs e)
    {
      if( sender==mSelectedJob )
      {
        string picture=new FileInfo(mSelectedJob.getLastDownloadedPictureFileName()).FullName;
        foreach( ListViewItem item in mPictureList.Items )
        {
          if( picture.Equals(item.Tag) )
          {
            return;
          }
        }
        onPictureDownloaded(sender, e);
      }
    }

    /// <summary>
    /// Shows the selected job in the tabs: the job left is unhooked from the window's handlers and
    /// the new one hooked; the tabs are emptied, and the tick refills them.
    /// </summary>
    private void mLstJobList_SelectedIndexChanged(object sender, System.EventArgs e)
    {
      WebRipperJob job=null;
      if( mLstJobList.SelectedItems.Count>0 )
      {
        job=(WebRipperJob)mLstJobList.SelectedItems[0];
      }
      if( job==mSelectedJob )
      {
        return;
      }
      if( mSelectedJob!=null )
      {
        mSelectedJob.removeOnPictureDownloaded(mPictureDownloadedEventHandler);
        mSelectedJob.getSiteScanner().removeOnPageScanned(mPageScannedEventHandler);
        mSelectedJob.getSiteScanner().removeOnNewPageScanner(mNewPageScannerEventHandler);
      }
      mSelectedJob=job;
      mDownloadsListView2.Items.Clear();
      mPictureList.Items.Clear();
      mSpiderList.Items.Clear();
      mJobIconBox.Image=null;
      mLblSelectedJobName.Text="";
      if( job!=null )
      {
        job.addOnPictureDownloaded(mPictureDownloadedEventHandler);
        job.addOnIconDownloaded(mJobIconDownloadedEventHandler);
        job.getSiteScanner().addOnPageScanned(mPageScannedEventHandler);
        job.getSiteScanner().addOnNewPageScanner(mNewPageScannerEventHandler);
        mLblSelectedJobName.Text=job.getJobName();
        onJobIconDownloaded(job, null);
      }
    }

    /// <summary>
    /// The status bar's totals, the toolbar buttons and the job queue.
    /// </summary>
    private void performGeneralUpdate()
    {
      // A total of 12.345 MB shows as "12.35 MB", and a rate of 3.14 shows as "3.1 KB/s". With no
      // job selected, the status shows the job count.
      mTotalMbDownloaded.Text=mJobControl.getTotalMbDownloaded(false).ToString("0.00")+" MB";
      mKbsAllJobs.Text=mJobControl.getAllJobsKbs().ToString("0.0")+" KB/s";
      setStatusText(mSelectedJob!=null ? mSelectedJob.getStatus() : mJobControl.getJobCount()+" jobs");
      updateToolBarButtonStatus();
      mJobControl.startNextJob();
    }

    /// <summary>
    /// With autosave set, saves the jobs once each interval.
    /// </summary>
    private void performAutoSave()
    {
      // With a 5-minute interval, a tick 4.9 minutes after the last save does nothing; one at 5.0
      // minutes saves and restarts the count.
      ConfigurationManager settings=ConfigurationManager.get();
      if( settings.getAutoSaveEnabled() && DateTime.Now.Subtract(lastSaveTime).TotalMinutes>=settings.getAutoSaveIntervalMinutes() )
      {
        lastSaveTime=DateTime.Now;
        mJobControl.saveJobs();
      }
    }

    /// <summary>
    /// With the preview setting on, shows the selected job's newest picture once, so a picture
    /// chosen in the list stays shown until a newer one comes.
    /// </summary>
    private void updatePreviewPicture()
    {
      if( ConfigurationManager.get().getPreviewLastPicture() && mSelectedJob!=null )
      {
        string picture=mSelectedJob.getLastDownloadedPictureFileName();
        // The string comparison is by value. File.Exists skips a name whose file is not on disk.
        if( picture!=null && picture!=mLastNewestPic && File.Exists(picture) )
        {
          mLastNewestPic=picture;
          showPicture(picture);
        }
      }
    }

    /// <summary>
    /// Shows a picture in the preview from a copy, so its file is not held open.
    /// </summary>
    private void showPicture(string aFileName)
    {
      // The path is recorded before loading, so double-click still opens it if the load fails.
      mLastPreviewPic=aFileName;
      try
      {
        Image image;
        // Image.FromStream needs its stream kept open, so the picture is copied into a new Bitmap.
        // The stream and the original can then close, leaving the file unlocked.
        using( FileStream stream=File.OpenRead(aFileName) )
        {
          using( Image original=Image.FromStream(stream) )
          {
            image=new Bitmap(original);
          }
        }
        // The new image is handed to the preview before the old one is disposed, so the preview
        // never holds a disposed image.
        mPicPreview.setImage(image);
        if( mPreviewImg!=null )
        {
          mPreviewImg.Dispose();
        }
        mPreviewImg=image;
      }
      catch( Exception e )
      {
        // On failure the error is logged and the previous image stays in the preview.
        FileLogger.get().logError("Preview of "+aFileName+": "+e.Message);
      }
    }

    /// <summary>
    /// Shows the logo and lets go of the previewed picture.
    /// </summary>
    private void showLogoImage()
    {
      // The logo is set before the old copy is disposed, and both paths are reset so the next
      // newest picture is shown again.
      mPicPreview.setImage(mLogoImg);
      if( mPreviewImg!=null )
      {
        mPreviewImg.Dispose();
        mPreviewImg=null;
      }
      mLastPreviewPic=null;
      mLastNewestPic=null;
    }

    private void mPictureList_SelectedIndexChanged(object sender, System.EventArgs e)
    {
      if( mPictureList.SelectedItems.Count>0 )
      {
        showPicture((string)mPictureList.SelectedItems[0].Tag);
      }
    }

    /// <summary>
    /// The row shows the URL with the status, or an empty status, in the second column. The
    /// downloader goes into Tag, where onPageScanned and updateSpiderTab match it.
    /// </summary>
    private void addNewSpiderToList(HttpDownloader aDownloader)
    {
      ListViewItem item=new ListViewItem(aDownloader.getURL());
      string status=mSelectedJob.getSiteScanner().getScannerStatus(aDownloader);
      item.SubItems.Add(status!=null ? status : "");
      item.Tag=aDownloader;
      mSpiderList.Items.Add(item);
    }

    /// <summary>
    /// Each button does what its menu item does.
    /// </summary>
    private void mToolBar_ButtonClick(object sender, ToolBarButtonClickEventArgs e)
    {
      // The new-job button opens the targeted dialog. A button not listed here does nothing.
      if( e.Button==mBtnNewJob ) mNewTargetedRipJob_Click(sender, e);
      else if( e.Button==mBtnPauseAll ) mnuPauseJobs_Click(sender, e);
      else if( e.Button==mBtnResume ) mnuResumeJobs_Click(sender, e);
      else if( e.Button==mBtnDelete ) mnuClearJobs_Click(sender, e);
      else if( e.Button==mBtnShowDownloads ) mnuOpenDownloadFolder_Click(sender, e);
      else if( e.Button==mBtnDeleteDownloads ) mnuEmptyDownloadFolder_Click(sender, e);
      else if( e.Button==mSafeButton ) mnuSafeSearch_Click(sender, e);
    }

    private void openFolder(string aFolder)
    {
      try
      {
        // CreateDirectory does nothing for a folder that exists, so a missing folder opens empty.
        // Any failure is logged rather than raised.
        Directory.CreateDirectory(aFolder);
        Process.Start(aFolder);
      }
      catch( Exception e )
      {
        FileLogger.get().logError("Opening "+aFolder+": "+e.Message);
      }
    }

    private void mnuOpenDownloadFolder_Click(object sender, System.EventArgs e)
    {
      openFolder(ConfigurationManager.get().getDownloadFolder());
    }

    private void mItemShowDownloaded_Click(object sender, System.EventArgs e)
    {
      if( mSelectedJob!=null )
      {
        openFolder(mSelectedJob.getJobDirectory());
      }
    }

    /// <summary>
    /// Deletes what is in the download folder, showing its progress.
    /// </summary>
    private void mnuEmptyDownloadFolder_Click(object sender, System.EventArgs e)
    {
      // A missing folder ends the call with nothing shown.
      string folder=ConfigurationManager.get().getDownloadFolder();
      if( !Directory.Exists(folder) )
      {
        return;
      }
      showLogoImage();
      string[] entries=Directory.GetFileSystemEntries(folder);
      ProgressDialog progress=new ProgressDialog();
      progress.Text="Emptying the download folder";
      progress.Show();
      for(int i=0; i<entries.Length; i++)
      {
        // With 4 entries the bar shows 0, 25, 50 and 75, and it closes without reaching 100.
        progress.setStatus(i*100/entries.Length, entries[i]);
        try
        {
          if( Directory.Exists(entries[i]) )
          {
            Directory.Delete(entries[i], true);
          }
          else
          {
            File.Delete(entries[i]);
          }
        }
        catch( IOException exception )
        {
          FileLogger.get().logError("Deleting "+entries[i]+": "+exception.Message);
        }
      }
      progress.Close();
    }

    private void mnuSafeSearch_Click(object sender, System.EventArgs e)
    {
      // Flips the stored setting, then sets the menu check and the toolbar button from the stored
      // value so all three agree.
      ConfigurationManager.get().setSafeSearchEnabled(!ConfigurationManager.get().getSafeSearchEnabled());
      mnuSafeSearch.Checked=ConfigurationManager.get().getSafeSearchEnabled();
      mSafeButton.Pushed=mnuSafeSearch.Checked;
    }

    /// <summary>
    /// Deletes the selected picture's file and its row.
    /// </summary>
    private void mMnuDelete_Click(object sender, System.EventArgs e)
    {
      if( mPictureList.SelectedItems.Count>0 )
      {
        ListViewItem item=mPictureList.SelectedItems[0];
        string filename=(string)item.Tag;
        // If the picture is in the preview, the preview returns to the logo first.
        if( filename==mLastPreviewPic )
        {
          showLogoImage();
        }
        File.Delete(filename);
        mPictureList.Items.Remove(item);
        // The path is also taken out of the job's list so that a later refill does not list the
        // deleted file again.
        if( mSelectedJob!=null && mSelectedJob.getDownloadedPictures()!=null )
        {
          mSelectedJob.getDownloadedPictures().Remove(filename);
        }
      }
    }
  }
}
