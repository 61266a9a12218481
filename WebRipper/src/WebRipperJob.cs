/*
 * Represents one rip job as a row of the job list: it owns a SiteScanner that finds pages and file
 * links, and a thread of its own that hands those links to HttpDownloaders and counts how they
 * end. Once the scanner reports a scanned page, mDownloadList is the scanner's own file list, read
 * in order through mDownloadListPointer, while mDownloadThreads holds the running downloaders and
 * is also the lock for state changes. The state moves from Waiting to Scanning on start, to
 * Running or Finishing in the run loop, and to Finished once the scanner is done and every link
 * has been handed out and finished, or on cancel. Keyword filters and image limits must be set
 * before start; save and load turn the job's definition into XML and back.
 */
using System;
using System.Collections;
using System.IO;
using System.Threading;
using System.Xml;
using System.Drawing.Imaging;
using System.Drawing;
using System.Net;
using System.Windows.Forms;

using Microsoft.Win32;
using Win32Wrappers;

internal partial class WebRipperJob : System.Windows.Forms.ListViewItem
{	
	#region Delegates and Events

	private System.EventHandler mPictureDownloadedEventHandler;
	private System.EventHandler mStatusUpdateEventHandler;
	
	private System.EventHandler mJobIconDownloaded;

	#endregion	

	/// <summary>
	/// State values returned by getCurrentJobState; isWorking treats Running, Finishing, Cancelling
	/// and Scanning as active.
	/// </summary>
	public const int CWebRipperJobState_Waiting = 0;
	public const int CWebRipperJobState_Cancelling = 1;
	public const int CWebRipperJobState_Running = 2;
	public const int CWebRipperJobState_Finishing = 3;
	public const int CWebRipperJobState_Scanning = 4;
	public const int CWebRipperJobState_Finished = 5;
	public const int CWebRipperJobState_Paused = 7;

	/// <summary>
	/// aStartAddresses must hold at least one absolute address; its first gives the cookies and the
	/// favicon host.
	/// </summary>
	public WebRipperJob (String aFriendlyName, ArrayList aStartAddresses, int aMaxPagesToScan, int aSubLevels, int aRestriction, int aDownloadRestriction, FilterManager aFilterManager, int aMinItemSize, int aMaxItemSize)
	{
		mIsSearchJob = false;
		mFavIconDownloadInProgress = false;
		mCancelCalled = false;
		mScannerFinished = false;
		mJobName = aFriendlyName;
		
		mJobState = CWebRipperJobState_Waiting;
		
		mDownloadListPointer = 0;
		mFailedItemCount = 0;
		mSkippedItemCount = 0;
		mSucessfullItemCount = 0;
		mGUIupdateCount = 0;
		mReferingPageCounter = 0;
		
		mDownloadKeywordFilters = null;
		mSpiderKeywordFilters = null;
		
		mMinItemSize = aMinItemSize;
		mMaxItemSize = aMaxItemSize;
		mFilterManager = aFilterManager;
		// A copy, since the scanner below grows the list it is given into its page queue; save
		// writes only these start addresses.
		mStartAddresses = new ArrayList (aStartAddresses);
		mScanRestriction = aRestriction;
		mDownloadRestriction = aDownloadRestriction;
		// Image limits stay 1 by 1 until set.
		mMinimumImageSizeRestriction = new System.Drawing.Size (1, 1);
		mMaximumImageSizeRestriction = new System.Drawing.Size (1, 1);
	
		mDestinationFolder = ConfigurationManager.get ().getDownloadFolder();
		mSiteScanner = new SiteScanner (aStartAddresses, mDestinationFolder, aMaxPagesToScan, aSubLevels, aRestriction, aDownloadRestriction, mFilterManager);
		mSiteScanner.addOnScannerFinished (new EventHandler (onSiteScannerFinished));
		mSiteScanner.addOnPageScanned (new EventHandler (onPageScanned));
		mSiteScanner.addOnStatusChanged(new EventHandler (onScannerStatusChanged));
		
		mTimeoutSecs = ConfigurationManager.get ().getSecondsBeforeDownloadTimeout ();
		// Only the initial capacity; the per-job limit itself is checked in
		// isDownloadThreadPoolFull.
		mDownloadThreads = new ArrayList (ConfigurationManager.get ().getMaximumThreadsPerJob ());
		mDownloadList = new ArrayList ();
		
		System.Uri uri = new System.Uri ((String) aStartAddresses[0]);
		// The cookies for the first address are shared by the scanner, every downloader and the
		// favicon request.
		mCookies = WinInet.GetCookieContainerForUrl (uri);
		
		mSiteScanner.setCookieContainer (mCookies);
	}
	
	public void  setDownloadKeywordFilters (ArrayList aFilters)
	{
		mDownloadKeywordFilters = aFilters;
	}

	public ArrayList getDownloadKeywordFilters ()
	{
		return mDownloadKeywordFilters;
	}

	public void  setSpiderKeywordFilters (ArrayList aFilters)
	{
		mSpiderKeywordFilters = aFilters;
	}

	public ArrayList getSpiderKeywordFilters ()
	{
		return mSpiderKeywordFilters;
	}

	public SiteScanner getSiteScanner ()
	{
		return mSiteScanner;
	}
	
	public String getJobName ()
	{
		return mJobName;
	}
	
	public int getDownloadThreadCount ()
	{
		return mDownloadThreads.Count;
    }
	
	public FilterManager getFilterManager ()
	{
		return mFilterManager;
	}

	public bool existsDownloader (HttpDownloader downloader)
	{
		return mDownloadThreads.Contains (downloader);
	}

	public int getTotalItemCount()
	{
		return mSiteScanner.getFileLinksFound ();
	}
	
	 /// <summary>
	 /// Running downloads plus links not yet handed out. Example: 40 links counted, the pointer at
	 /// 25 and 4 running give 4 + 15 = 19; the link count is only refreshed when a page is scanned.
	 /// </summary>
	 public int getRemainingItemCount()
	 {
		  if (mDownloadList != null)
		  {
			return mDownloadThreads.Count + (mTotalItemCount - mDownloadListPointer);
		  }
		  else
		  {
			    return 0;
		  }
	 }
	 
	 public int getFailedItemCount()
	 {
		 return mFailedItemCount;
	 }
	 
	 public int getSuccessfullItemCount()
	 {
		 return mSucessfullItemCount;
	 }
	 
	 public int getSkippedItemCount()
	 {
		 return mSkippedItemCount;
	 }
	 
	public int getCurrentJobState()
	{
		return mJobState;
	}
	
	public int getPagesScanned()
	{
		if (mSiteScanner != null)
			return mSiteScanner.getPagesScanned ();
			else
				return 0;
	}

	public int getPagesFound ()
	{
		if (mSiteScanner != null)
			return mSiteScanner.getPageLinksFound ();
			else
				return 0;
	}

	public int getMaxPages()
	{
		if (mSiteScanner != null)
			return mSiteScanner.getMaxPages ();
			else
				return 0;
	}
	   
	public int getCurrentLevel()
	{
		if (mSiteScanner != null)
			return mSiteScanner.getCurrentLevel ();
			else
				return 0;
	}

	public int getMaxLevels()
	{
		if (mSiteScanner != null)
			return mSiteScanner.getMaxLevels ();
			else
				return 0;
	}
	
	/// <summary>
	/// Also sets the state to Finished when it returns true, so calling it has an effect. Finished
	/// means cancel was called, or the scanner is done, the pointer has reached the end of the link
	/// list and no downloader is running.
	/// </summary>
	public bool isJobFinished()
	{
		if (mCancelCalled || (mScannerFinished && (mDownloadListPointer >= mDownloadList.Count) && (mDownloadThreads.Count == 0)) )
		{
			mJobState = CWebRipperJobState_Finished;
			return true;
		}		
		return false;
	}
	
	public bool isWorking ()
	{
		if ( (mJobState == CWebRipperJobState_Running) || (mJobState == CWebRipperJobState_Finishing) || (mJobState == CWebRipperJobState_Cancelling) || (mJobState == CWebRipperJobState_Scanning))
		{
			return true;
		}
		else
			return false;
    }

	public bool isPaused()
	{
		return (mJobState == CWebRipperJobState_Paused);
	}

	public String getDestinationFolder()
	{
		return mDestinationFolder;
	}

	public void  setMinimumImageRestrictions (System.Drawing.Size aSize)
	{
		mMinimumImageSizeRestriction = aSize;
	}
	
	public void setMaximumImageRestrictions(System.Drawing.Size aSize)
	{
		mMaximumImageSizeRestriction = aSize;
	}

	/// <summary>
	/// Counts each finished file once: one whose header was never read or that failed counts as
	/// failed, a skipped one as skipped, the rest as successful. A sender that is not finished is
	/// not counted, but the job may still be marked finished below.
	/// </summary>
	public void  onDownloadThreadFinished (System.Object sender, System.EventArgs e)
	{
		if (sender != null && ((HttpDownloader) sender).isFinished ())
		{
			if (((HttpDownloader) sender).isHeaderRead ())
			{
				if (((HttpDownloader) sender).isSkipped ())
				{ 
					mSkippedItemCount += 1; 
				}
				else if (!((HttpDownloader) sender).isSuccessfull())
				{
					mFailedItemCount += 1;
				}
				else
				{
					mSucessfullItemCount += 1;
					ArrayList filterList = mFilterManager.getFilters ();
					for (int i = 0; i < filterList.Count; i++)
					{
						ScanFilter filter = (ScanFilter) filterList[i];
						// Only successful files ending with an extension of a selected picture
						// filter are recorded as downloaded pictures and raise the picture event,
						// once per matching extension.
						if (filter.isSelected () && (filter.getFilterType () == EnumFilterType.IMAGE))
						{
							String[] extensions = filter.getValidExtensions ();
							for (int extCount = 0; extCount < extensions.Length; extCount++)
							{
								if (((HttpDownloader) sender).getDestinationPath ().EndsWith (extensions[extCount]))
								{
									ConfigurationManager.get ().setLastDownloadedPicturePath (((HttpDownloader) sender).getDestinationPath ());
									this.mLastDownloadedPicture = ((HttpDownloader) sender).getDestinationPath ();
									
									if (mDownloadedPictures == null)
									{
										mDownloadedPictures = new ArrayList ();
									}
									
									mDownloadedPictures.Add (((HttpDownloader) sender).getDestinationPath ());
									
									if (mPictureDownloadedEventHandler != null)
										mPictureDownloadedEventHandler.Invoke (this, null);
								}
							}
						}
					}
				}
			}
			else
			{
				mFailedItemCount += 1;
			}
			
			// The downloader leaves the running list last, which frees its slot for startDownloads
			// and lets isJobFinished see zero running.
			mTotalDownloadedKb = ((HttpDownloader) sender).getDownloadedKBytes() + mTotalDownloadedKb;
			((HttpDownloader) sender).dispose ();
			removeDownloadThread ((HttpDownloader) sender);
		}
		if (isJobFinished ())
		{
			mJobState = CWebRipperJobState_Finished;
        }
   }

   public void  onSiteScannerFinished (System.Object sender, System.EventArgs e)
   {		
	   mScannerFinished = true;
   }

   /// <summary>
   /// Points mDownloadList at the scanner's file list itself, so links found later appear in it at
   /// once; only mTotalItemCount waits for the next scanned page.
   /// </summary>
   public void  onPageScanned (System.Object sender, System.EventArgs e)
   {	
	   mDownloadList = mSiteScanner.getFileLinkList ();
	   mTotalItemCount = mDownloadList.Count;
   }
   
   public void  onScannerStatusChanged (System.Object sender, System.EventArgs e)
   {
	   this.mLastStatusUpdateString = mSiteScanner.getCurrentStatus ();
	   if (mStatusUpdateEventHandler != null)
		   mStatusUpdateEventHandler (this, null);
   }

   public void  addOnPictureDownloaded (System.EventHandler handler)
   {
	   mPictureDownloadedEventHandler = (System.EventHandler) System.Delegate.Combine (mPictureDownloadedEventHandler, handler);
   }

   public void  removeOnPictureDownloaded (System.EventHandler handler)
   {
	   mPictureDownloadedEventHandler = (System.EventHandler) System.Delegate.Remove (mPictureDownloadedEventHandler, handler);
   }
	
   public void  addOnStatusChanged (System.EventHandler handler)
   {
	   mStatusUpdateEventHandler = (System.EventHandler) System.Delegate.Combine (mStatusUpdateEventHandler, handler);
   }
	
   public void  addOnIconDownloaded (System.EventHandler handler)
   {
	   mJobIconDownloaded = (System.EventHandler) System.Delegate.Combine (mJobIconDownloaded, handler);
   }

   public String getLastDownloadedPictureFileName ()
   {
	   return this.mLastDownloadedPicture;
   }
   
    public String getStatus ()
    {
        return mLastStatusUpdateString;
    }
	   
    /// <summary>
    /// Sum of the current rates of the running downloaders, in KB per second.
    /// </summary>
    public float getJobKbs()
    {
        float totalSpeed = 0.0f;
        for (int i = 0; i < mDownloadThreads.Count; i++)
        {
            totalSpeed += ((HttpDownloader) mDownloadThreads[i]).getKBSec ();
        }
        return totalSpeed;
    }
	   
   /// <summary>
   /// Page bytes read by the scanner plus the file bytes of finished downloads.
   /// </summary>
   public long getTotalDownloadedKB ()
   {
	   return mSiteScanner.getTotalDownloadedKb () + mTotalDownloadedKb;
   }
	   
   public Icon getFavoriteIcon ()
   {
	   return mFavoriteIcon;
   }

   public bool isSearchJob ()
   {
	   return mIsSearchJob;
   }
   
   public void  setIsSearchJob (bool aIsSearchJob)
   {
	   mIsSearchJob = aIsSearchJob;
   }
	
   public void  cleanEmptyFolders ()
   {
	   Utility.recursivelyDeleteEmptyFolders (getJobDirectory ());
   }
	
   public ArrayList getDownloadedPictures ()
   {
	   return mDownloadedPictures;
   }
   
   /// <summary>
   /// The list is only created on the first picture, so before it there is nothing to clear.
   /// </summary>
   public void  clearDownloadedPictures ()
   {
	   if (mDownloadedPictures != null)
		   mDownloadedPictures.Clear ();
   }
	
   private void  setCurrentStatus (String status)
   {
	   mLastStatusUpdateString = status;
	   if (mStatusUpdateEventHandler != null)
		   mStatusUpdateEventHandler (this, null);
   }
   

   /// <summary>
   /// Full when the running count has reached the per-job limit, read from the configuration on
   /// each call.
   /// </summary>
   private bool isDownloadThreadPoolFull ()
   {	   
	   if ((mDownloadThreads != null) && (mDownloadThreads.Count < ConfigurationManager.get ().getMaximumThreadsPerJob ()))
	   {
		   return false;
	   }
	   else
	   {
		   return true; 
	   }
   }
   
   private void  addDownloadThread (HttpDownloader downloader)
   {
	   lock (mDownloadThreads)
		   mDownloadThreads.Add (downloader);
   }
   
   private void  removeDownloadThread (HttpDownloader downloader)
   {
	   lock (mDownloadThreads)
		   mDownloadThreads.Remove (downloader);
   }

	/// <summary>
	/// Starts the scanner, with the keyword filters, and the job's own thread; the job control's
	/// queue calls it when the job's turn comes.
	/// </summary>
	public void  start ()
	{
		mJobState = CWebRipperJobState_Scanning;
		// The scanner gets the filter lists here, so lists set after start are not seen by it.
		mSiteScanner.setDownloadKeywordFilters (mDownloadKeywordFilters);
		mSiteScanner.setSpiderKeywordFilters (mSpiderKeywordFilters);
		setCurrentStatus ("Scanning");
		mSiteScanner.start ();
		mMyThread = new Thread (new ThreadStart (run));
		mMyThread.IsBackground = true;
		mMyThread.Start ();
	}

	/// <summary>
	/// Hands out the file links the scanner finds to downloaders until the job is finished; with
	/// scan first then download, only once the scanner has finished.
	/// </summary>
	private void  run ()
	{
		// Runs on the job thread before the loop, so no download starts until the favicon request
		// ends.
		downloadFavoriteIcon ();
		while (!isJobFinished ())
		{
			// pause and resume change the state under the same lock.
			lock (mDownloadThreads)
			{
				if (mJobState != CWebRipperJobState_Paused)
				{
					// With scan first then download, links wait until the scanner finishes;
					// otherwise they are handed out while it scans.
					if (mScannerFinished || !ConfigurationManager.get ().getScanFirstThenDownload ())
					{
						startDownloads ();
					}
					// Finishing as soon as the scanner is done, even with downloads still running;
					// Running only once a downloader runs, so until then the state stays Scanning.
					if (mScannerFinished)
					{
						mJobState = CWebRipperJobState_Finishing;
					}
					else if (mDownloadThreads.Count > 0)
					{
						mJobState = CWebRipperJobState_Running;
					}
				}
			}
			// Polls every 100 ms.
			Thread.Sleep (100);
		}
		setCurrentStatus (mCancelCalled ? "Cancelled" : "Finished");
	}

	private void  startDownloads ()
	{
		// Starts downloaders until the pool is full, the pointer reaches the links found so far,
		// or cancel is called; links found later are taken on a later pass of run.
		while (!isDownloadThreadPoolFull () && mDownloadListPointer < mDownloadList.Count && !mCancelCalled)
		{
			String url = (String) mDownloadList[mDownloadListPointer];
			String destination = getDestination (url);
			HttpDownloader downloader = new HttpDownloader (url, destination, mMinItemSize, mMaxItemSize, mTimeoutSecs);
			downloader.setMinimumImageRestrictions (mMinimumImageSizeRestriction);
			downloader.setMaximumImageRestrictions (mMaximumImageSizeRestriction);
			downloader.setCookieContainer (mCookies);
			downloader.setReferer (mSiteScanner.getReferrer (url));
			// Recorded so that getOriginatingWebPage can map the saved file back to its page.
			mSiteScanner.setLocalPathForFile (url, destination);
			downloader.addOnDownloadFinished (new EventHandler (onDownloadThreadFinished));
			downloader.addOnDownloadTimeout (new EventHandler (onDownloadTimeout));
			// Added before the download starts so the finished handler finds it to remove; run
			// already holds this lock, which the same thread may take again.
			addDownloadThread (downloader);
			mDownloadListPointer++;
			setCurrentStatus ("Downloading " + url);
			downloader.downloadToFile ();
		}
	}

	/// <summary>
	/// With the server folder structure, the host and path folders of the address under the job's
	/// folder; without it, the job's folder itself.
	/// </summary>
	private String getDestination (String aUrl)
	{
		Uri uri = new Uri (aUrl);
		if (ConfigurationManager.get ().getUseServerFolderStructure ())
		{
			return Path.Combine (Path.Combine (getJobDirectory (), uri.Host), uri.LocalPath.TrimStart ('/').Replace ('/', Path.DirectorySeparatorChar));
		}
		// Flat layout keeps only the file name, so c.jpg from two server folders maps to the same
		// path.
		return Path.Combine (getJobDirectory (), Path.GetFileName (uri.LocalPath));
	}

	/// <summary>
	/// A downloader that timed out is cancelled; it then finishes as failed.
	/// </summary>
	private void  onDownloadTimeout (System.Object sender, System.EventArgs e)
	{
		((HttpDownloader) sender).cancel ();
	}

	/// <summary>
	/// Reads /favicon.ico of the start address into mFavoriteIcon and raises the icon event; a
	/// site with no icon leaves it null.
	/// </summary>
	private void  downloadFavoriteIcon ()
	{
		mFavIconDownloadInProgress = true;
		try
		{
			Uri start = new Uri ((String) mStartAddresses[0]);
			HttpWebRequest request = (HttpWebRequest) WebRequest.Create (start.GetLeftPart (UriPartial.Authority) + "/favicon.ico");
			// The job timeout is in seconds, while the request takes milliseconds.
			request.Timeout = mTimeoutSecs * 1000;
			request.CookieContainer = mCookies;
			if (ConfigurationManager.get ().getConnectionProxyObject () != null)
				request.Proxy = ConfigurationManager.get ().getConnectionProxyObject ();
			using (WebResponse response = request.GetResponse ())
			{
				// Copied into memory and rewound to the start before Icon reads it.
				MemoryStream data = new MemoryStream ();
				response.GetResponseStream ().CopyTo (data);
				data.Position = 0;
				mFavoriteIcon = new Icon (data);
			}
			if (mJobIconDownloaded != null)
				mJobIconDownloaded (this, null);
		}
		catch (Exception)
		{
			// Any failure, from a missing icon to data that is not an icon, leaves no icon and
			// raises no event.
			mFavoriteIcon = null;
		}
		mFavIconDownloadInProgress = false;
	}

	/// <summary>
	/// Suspends the scanner and the downloaders; a job that has not started stays in the queue.
	/// </summary>
	public void  pause ()
	{
		lock (mDownloadThreads)
		{
			// Locked so the run loop cannot overwrite the Paused state between its check and its
			// update.
			if (isPaused () || isJobFinished ())
				return;
			mJobState = CWebRipperJobState_Paused;
			// Remembers whether the scanner was suspended: not when the job never started or the
			// scanner is already done, so resume only resumes what was suspended.
			mScannerPaused = (mMyThread != null && !mScannerFinished);
			if (mScannerPaused)
				mSiteScanner.pause ();
			for (int i = 0; i < mDownloadThreads.Count; i++)
				((HttpDownloader) mDownloadThreads[i]).pause ();
		}
		setCurrentStatus ("Paused");
	}

	public void  resume ()
	{
		lock (mDownloadThreads)
		{
			if (!isPaused ())
				return;
			if (mScannerPaused)
				mSiteScanner.resume ();
			mScannerPaused = false;
			for (int i = 0; i < mDownloadThreads.Count; i++)
			{
				try
				{
					((HttpDownloader) mDownloadThreads[i]).resume ();
				}
				catch (ThreadStateException)
				{
					// it had finished before the pause.
				}
			}
			// A job paused before start goes back to waiting; otherwise the run loop sets the
			// exact state on its next pass.
			mJobState = (mMyThread == null) ? CWebRipperJobState_Waiting : CWebRipperJobState_Running;
		}
		setCurrentStatus ("Resumed");
	}

	/// <summary>
	/// Stops the scanner and every download; the job counts as finished at once.
	/// </summary>
	public void  cancelJob ()
	{
		// Resumes first so the suspended scanner and downloaders can run and act on the cancel.
		resume ();
		mCancelCalled = true;
		mSiteScanner.cancel ();
		lock (mDownloadThreads)
		{
			for (int i = 0; i < mDownloadThreads.Count; i++)
				((HttpDownloader) mDownloadThreads[i]).cancel ();
		}
		// Called for its effect: with mCancelCalled set it marks the job Finished.
		isJobFinished ();
	}

	/// <summary>
	/// Stops the scanner; the files it found are still downloaded.
	/// </summary>
	public void  abortScanning ()
	{
		mSiteScanner.cancel ();
	}

	public String getJobDirectory ()
	{
		return Path.Combine (mDestinationFolder, mJobName);
	}

	/// <summary>
	/// Deletes the files this job wrote, then its empty folders.
	/// </summary>
	public void  deleteDownloadedFiles ()
	{
		// Only links already handed out can have files. Paths are recomputed with getDestination,
		// so they match only while the server folder setting is the same as when the files were
		// saved.
		for (int i = 0; i < mDownloadListPointer; i++)
		{
			String destination = getDestination ((String) mDownloadList[i]);
			if (File.Exists (destination))
				File.Delete (destination);
		}
		cleanEmptyFolders ();
	}

	public HttpDownloader getDownloader (int i)
	{
		lock (mDownloadThreads)
		{
			// Null for an index past the running downloaders, whose count drops as they finish.
			if (i < mDownloadThreads.Count)
				return (HttpDownloader) mDownloadThreads[i];
		}
		return null;
	}

	/// <summary>
	/// The job's row in the job list, in the order of its columns.
	/// </summary>
	public void  updateListViewItem ()
	{
		String[] values = { mJobName, getTotalItemCount ().ToString (), getRemainingItemCount ().ToString (),
			mFailedItemCount.ToString (), getStatus (), getPagesScanned ().ToString (), getPagesFound ().ToString (),
			mSkippedItemCount.ToString (), mSucessfullItemCount.ToString (), getCurrentLevel () + "/" + getMaxLevels () };
		Text = values[0];
		// The first call adds the sub-items; later calls only assign texts that changed.
		for (int i = 1; i < values.Length; i++)
		{
			if (SubItems.Count <= i)
				SubItems.Add (values[i]);
			else if (SubItems[i].Text != values[i])
				SubItems[i].Text = values[i];
		}
	}

	/// <summary>
	/// Writes the job's definition into aElement.
	/// </summary>
	public void  save (XmlElement aElement)
	{
		// Numbers are written with ToString and booleans as True or False, the forms load parses
		// back.
		aElement.SetAttribute ("name", mJobName);
		aElement.SetAttribute ("maxPages", getMaxPages ().ToString ());
		aElement.SetAttribute ("levels", getMaxLevels ().ToString ());
		aElement.SetAttribute ("restriction", mScanRestriction.ToString ());
		aElement.SetAttribute ("downloadRestriction", mDownloadRestriction.ToString ());
		aElement.SetAttribute ("minSize", mMinItemSize.ToString ());
		aElement.SetAttribute ("maxSize", mMaxItemSize.ToString ());
		aElement.SetAttribute ("minWidth", mMinimumImageSizeRestriction.Width.ToString ());
		aElement.SetAttribute ("minHeight", mMinimumImageSizeRestriction.Height.ToString ());
		aElement.SetAttribute ("maxWidth", mMaximumImageSizeRestriction.Width.ToString ());
		aElement.SetAttribute ("maxHeight", mMaximumImageSizeRestriction.Height.ToString ());
		aElement.SetAttribute ("search", mIsSearchJob.ToString ());
		aElement.SetAttribute ("ignore", mFilterManager.getIgnoreAddress ());
		// Start addresses and the names of selected filters become child elements; filters are
		// saved by name only.
		for (int i = 0; i < mStartAddresses.Count; i++)
			aElement.AppendChild (aElement.OwnerDocument.CreateElement ("address")).InnerText = (String) mStartAddresses[i];
		for (int i = 0; i < mFilterManager.getFilters ().Count; i++)
		{
			ScanFilter filter = (ScanFilter) mFilterManager.getFilters ()[i];
			if (filter.isSelected ())
				aElement.AppendChild (aElement.OwnerDocument.CreateElement ("filter")).InnerText = filter.getFilterName ();
		}
		saveKeywordFilters (aElement, mDownloadKeywordFilters, "downloadKeyword");
		saveKeywordFilters (aElement, mSpiderKeywordFilters, "spiderKeyword");
	}

	private static void  saveKeywordFilters (XmlElement aElement, ArrayList aFilters, String aName)
	{
		// A null list writes nothing, which load reads back as null.
		for (int i = 0; aFilters != null && i < aFilters.Count; i++)
		{
			KeywordFilter filter = (KeywordFilter) aFilters[i];
			XmlElement element = (XmlElement) aElement.AppendChild (aElement.OwnerDocument.CreateElement (aName));
			element.SetAttribute ("inclusive", filter.isInclusive ().ToString ());
			element.SetAttribute ("fragment", filter.getFragment ().ToString ());
			element.InnerText = filter.getKeyword ();
		}
	}

	/// <summary>
	/// A job built from a definition that save wrote, with its own filter manager.
	/// </summary>
	public static WebRipperJob load (XmlElement aElement)
	{
		ArrayList addresses = new ArrayList ();
		foreach (XmlElement address in aElement.GetElementsByTagName ("address"))
			addresses.Add (address.InnerText);
		FilterManager filterManager = new FilterManager ();
		// Starts with no filter selected so only the saved names end up selected; a name with no
		// matching filter is ignored.
		filterManager.unselectAllFilters ();
		filterManager.setIgnoreAddress (aElement.GetAttribute ("ignore"));
		foreach (XmlElement name in aElement.GetElementsByTagName ("filter"))
		{
			for (int i = 0; i < filterManager.getFilters ().Count; i++)
			{
				ScanFilter filter = (ScanFilter) filterManager.getFilters ()[i];
				if (filter.getFilterName () == name.InnerText)
					filter.setSelected (true);
			}
		}
		WebRipperJob job = new WebRipperJob (aElement.GetAttribute ("name"), addresses, getInt (aElement, "maxPages"), getInt (aElement, "levels"),
			getInt (aElement, "restriction"), getInt (aElement, "downloadRestriction"), filterManager, getInt (aElement, "minSize"), getInt (aElement, "maxSize"));
		job.setMinimumImageRestrictions (new System.Drawing.Size (getInt (aElement, "minWidth"), getInt (aElement, "minHeight")));
		job.setMaximumImageRestrictions (new System.Drawing.Size (getInt (aElement, "maxWidth"), getInt (aElement, "maxHeight")));
		// Compared with true.ToString, matching how save wrote it.
		job.setIsSearchJob (aElement.GetAttribute ("search") == true.ToString ());
		job.setDownloadKeywordFilters (loadKeywordFilters (aElement, "downloadKeyword"));
		job.setSpiderKeywordFilters (loadKeywordFilters (aElement, "spiderKeyword"));
		return job;
	}

	private static int getInt (XmlElement aElement, String aName)
	{
		// A missing or non-numeric attribute makes int.Parse throw, so load fails for such a
		// definition.
		return int.Parse (aElement.GetAttribute (aName));
	}

	private static ArrayList loadKeywordFilters (XmlElement aElement, String aName)
	{
		// Stays null when there are no elements, which the scanner's keyword filtering treats as
		// no filter.
		ArrayList filters = null;
		foreach (XmlElement element in aElement.GetElementsByTagName (aName))
		{
			if (filters == null)
				filters = new ArrayList ();
			// The fragment is parsed by its enum name, as saveKeywordFilters wrote it.
			filters.Add (new KeywordFilter (element.InnerText, element.GetAttribute ("inclusive") == true.ToString (),
				(KeywordFilter.Fragment) Enum.Parse (typeof (KeywordFilter.Fragment), element.GetAttribute ("fragment"))));
		}
		return filters;
	}

	private String mJobName;
	
	public CookieContainer mCookies;
	
	/// <summary>
	/// File links to download, by index; after the first scanned page it is the scanner's own list.
	/// </summary>
	private ArrayList mDownloadList;
	
	private FilterManager mFilterManager;
	private bool mIsSearchJob;
	private int mJobState;
	/// <summary>
	/// Index of the next link to hand out; every entry before it has been given to a downloader.
	/// </summary>
	private int mDownloadListPointer;
	private Icon mFavoriteIcon;
	
	private bool mFavIconDownloadInProgress;
	
	private int mTotalItemCount;
	private int mFailedItemCount;
	private int mSkippedItemCount;
	private int mSucessfullItemCount;
	private int mMinItemSize;
	private int mMaxItemSize;
	private bool mCancelCalled;

	private int mGUIupdateCount;
	private System.Threading.Thread mMyThread;
	
	private int mTimeoutSecs;
	private long mTotalDownloadedKb;
	private String mLastDownloadedPicture;
	private ArrayList mDownloadedPictures;
	private String mLastStatusUpdateString;
	
	private System.Drawing.Size mMinimumImageSizeRestriction;
	private System.Drawing.Size mMaximumImageSizeRestriction;
		
	/// <summary>
	/// Running downloaders; also the lock under which pause, resume and the run loop change the
	/// state.
	/// </summary>
	private ArrayList mDownloadThreads;
	private SiteScanner mSiteScanner;
	private bool mScannerFinished;
	private String mDestinationFolder;
	private System.Windows.Forms.ListViewItem mListViewItem;
	
	private int mReferingPageCounter;
	private String mLastReferingPage;
	
	private String mUsername;
	private String mPassword;
	
	private ArrayList mDownloadKeywordFilters;
	private ArrayList mSpiderKeywordFilters;

	/// <summary>
	/// Copy of the start addresses, written by save.
	/// </summary>
	private ArrayList mStartAddresses;
	private int mScanRestriction;
	private int mDownloadRestriction;
	/// <summary>
	/// True only while a pause has suspended the scanner.
	/// </summary>
	private bool mScannerPaused;
}
