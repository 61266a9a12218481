/*
 * Crawls a site breadth first: pages are read as text one level at a time, and each page's links
 * are sorted into a queue of further pages and a list of file links for a job to download. The
 * scan thread created by start walks the page queue in scanLevel, starting an HttpDownloader per
 * page and throttling on the list of running readers. onPageDownloaded, registered as each
 * reader's finished handler, parses the text, filters the links and appends them to the queue and
 * the file list. The two sides share the page queue, the running list, the count of pages scanned
 * and the current level. Cookies and keyword filters must be set before start; listeners follow
 * progress through the status, page-scanned, new-page-scanner and finished events.
 */
using System;
using System.Collections;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using System.IO;

internal partial class SiteScanner
{
	static SiteScanner ()
	{
		// These texts are both the values getScannerStatus reports for a reader and the prefixes
		// of the status line set by setCurrentStatus.
		sSTATUS_PARSING = "Parsing";
		sSTATUS_DOWNLOADING = "Downloading";
		sSTATUS_TIMEOUT = "Timed out";
	}

	/// <summary>
	/// aStartAddresses must hold at least one address, and its first becomes the start address that
	/// parsers and restriction checks compare links against. aMaxPagesToScan and aSubLevels take -1
	/// for no limit. Nothing is read until start is called.
	/// </summary>
	public SiteScanner (ArrayList aStartAddresses, String aDestinationFolder, int aMaxPagesToScan, int aSubLevels, int aScanRestriction, int aDownloadRestriction, FilterManager aFilterManager)
	{
		mPagesScanned = 0;
		mCurrentLevel = 0;
		mSubLevelsMax = aSubLevels;
		mLastLevelStopIndex = 0;
		mMaxPagesToScan = aMaxPagesToScan;
		mFinished = false;
		mScanRestriction = aScanRestriction;
		mDownloadRestriction = aDownloadRestriction;
		mFilterManager = aFilterManager;
		mCancelling = false;

		mStartAddress = (String) aStartAddresses[0];
		// The caller's list itself becomes the page queue, so it grows as pages are found, with
		// each level's pages lying after the previous level's.
		mSubPages = aStartAddresses;
		mFileLinks = new ArrayList ();

		mSubPagesHash = new Hashtable ();
		mFileLinksHash = new Hashtable ();
		// The start pages are queued already, so a link back to one does not queue it again.
		for (int index = 0; index < aStartAddresses.Count; index++)
		{
			mSubPagesHash[aStartAddresses[index]] = new DownloadedFile ((String) aStartAddresses[index], null);
		}
		mTimeOutSecs = ConfigurationManager.get ().getSecondsBeforeDownloadTimeout ();
		// Wrapped as synchronized since handlers of running readers write it while
		// getScannerStatus may read it.
		mDownloadStatusHash = Hashtable.Synchronized (new Hashtable ());
		// Kept in fields so every page reader is given the same two handler instances.
		onPageDownloadedEventHandler = new EventHandler (onPageDownloaded);
		onPageDownloadTimeOutEventHandler = new EventHandler (onPageDownloadTimeOut);
	}

	/// <summary>
	/// Runs the scan on the scanner's own thread.
	/// </summary>
	public void  start ()
	{
		mMyThread = new Thread (new ThreadStart (scan));
		mMyThread.IsBackground = true;
		mMyThread.Start ();
	}

	/// <summary>
	/// Suspends the scan thread only while it is running, and resume undoes it; page readers
	/// already started are not suspended here.
	/// </summary>
	public void  pause ()
	{
		if (mMyThread != null && mMyThread.IsAlive)
		{
			mMyThread.Suspend ();
		}
	}

	/// <summary>
	/// Stops queuing pages and cancels the pages being read; the scan thread then ends and raises
	/// the finished event.
	/// </summary>
	public void  cancel ()
	{
		// Set first so that scanLevel stops queuing and its waits end. mDownloadList stays null
		// until scan has begun, and until then there are no readers to cancel.
		mCancelling = true;
		if (mDownloadList != null)
		{
			lock (mDownloadList)
			{
				for (int index = 0; index < mDownloadList.Count; index++)
				{
					((HttpDownloader) mDownloadList[index]).cancel ();
				}
			}
		}
	}

	/// <summary>
	/// Reads the page as text; the Spider tab learns of it through the new-page-scanner event.
	/// </summary>
	private void  startNewPageDownloader (String aAddress)
	{
		// No destination and -1 for both size limits: the page is read into memory as text, not
		// saved.
		HttpDownloader downloader = new HttpDownloader (aAddress, null, - 1, - 1, mTimeOutSecs);
		downloader.setCookieContainer (mCookies);
		// The referer is the page the address was found on; start pages were entered with none.
		downloader.setReferer (((DownloadedFile) mSubPagesHash[aAddress]).getOriginatingWebPage ());
		downloader.addOnDownloadFinished (onPageDownloadedEventHandler);
		downloader.addOnDownloadTimeout (onPageDownloadTimeOutEventHandler);
		// Recorded and listed before the read starts, so the finished handler finds the entries it
		// removes and scanLevel counts the reader at once.
		mDownloadStatusHash[downloader] = sSTATUS_DOWNLOADING;
		lock (mDownloadList)
		{
			mDownloadList.Add (downloader);
		}
		setCurrentStatus (sSTATUS_DOWNLOADING + " " + aAddress);
		// Listeners receive the reader itself as sender.
		if (mNewPageScannerEventHandler != null)
		{
			mNewPageScannerEventHandler.Invoke (downloader, null);
		}
		downloader.downloadAsText ();
	}

	/// <summary>
	/// Takes the links of a page that was read, then counts the page, whether it was read or not.
	/// </summary>
	private void  onPageDownloaded (Object sender, EventArgs e)
	{
		HttpDownloader downloader = (HttpDownloader) sender;
		String address = downloader.getURL ();
		// A read that succeeded but is not a web page is neither parsed nor logged as failed, yet
		// it is still counted below.
		if (downloader.isSuccessfull () && downloader.isWebPage ())
		{
			mDownloadStatusHash[downloader] = sSTATUS_PARSING;
			setCurrentStatus (sSTATUS_PARSING + " " + address);
			try
			{
				// The setting is read for each page, so changing it during a scan switches parsers
				// from the next page on.
				if (ConfigurationManager.get ().getUseNewScanner ())
				{
					extractLinks (new HtmlParser2 (downloader.getText (), mStartAddress, address), address);
				}
				else
				{
					HtmlParser parser = new HtmlParser (mStartAddress, downloader.getText (), address, mFilterManager);
					extractFileLinks (parser);
					extractPageLinks (parser);
				}
			}
			catch (Exception exception)
			{
				// A parse error is only logged; the page still counts as scanned, so the level
				// wait in scanLevel does not stall on it.
				FileLogger.get ().logError ("Parsing of " + address + " failed: " + exception.Message);
			}
		}
		else if (!downloader.isSuccessfull ())
		{
			FileLogger.get ().logError ("Page " + address + " could not be read");
		}
		// Page bytes are added here and reported by the job together with its file bytes.
		mTotalDownloadedKb += downloader.getDownloadedKBytes ();
		// The links are already queued when the reader leaves the running list and the count
		// rises, so scanLevel, which waits on both, sees this page's finds before it decides the
		// level is done.
		mDownloadStatusHash.Remove (downloader);
		lock (mDownloadList)
		{
			mDownloadList.Remove (downloader);
		}
		downloader.dispose ();
		mPagesScanned++;
		if (mPageScannedEventHandler != null)
		{
			mPageScannedEventHandler.Invoke (downloader, null);
		}
	}

	/// <summary>
	/// Marks the reader as timed out for getScannerStatus and the status line before cancelling it.
	/// </summary>
	private void  onPageDownloadTimeOut (Object sender, EventArgs e)
	{
		mDownloadStatusHash[sender] = sSTATUS_TIMEOUT;
		setCurrentStatus (sSTATUS_TIMEOUT + " " + ((HttpDownloader) sender).getURL ());
		((HttpDownloader) sender).cancel ();
	}

	/// <summary>
	/// The new scanner: every href is a page link and every src a file link, made valid, sorted by
	/// extension and restricted, into the same lists as HtmlParser's links.
	/// </summary>
	private void  extractLinks (HtmlParser2 aParser, String aPageUrl)
	{
		// A parser may return null when there are no such attributes; both results are replaced by
		// empty lists before use.
		ArrayList pages = aParser.getAllAttributesOfType ("href");
		ArrayList files = aParser.getAllAttributesOfType ("src");
		pages = createValidLinks (aPageUrl, pages == null ? new ArrayList () : pages);
		files = createValidLinks (aPageUrl, files == null ? new ArrayList () : files);
		// Example: an href to a.zip whose extension is in the exclude list moves to the files, so
		// it is downloaded rather than read as a page.
		moveNonWebPageLinks (ref pages, ref files);
		// File links pass three steps in order: the download restriction, the selected extensions,
		// then keyword filters and duplicates in addFileLinks.
		addFileLinks (removeFilesNotSelected (removeNonCompliantLinks (files, mDownloadRestriction)), aPageUrl);
		// -1 means no level limit. At the last allowed level pages still give files but no further
		// pages; with 2 sub-levels, pages of levels 0 and 1 add pages, those of level 2 do not.
		if ((mSubLevelsMax == (-1)) || (mCurrentLevel < mSubLevelsMax))
		{
			addPageLinks (removeNonCompliantLinks (pages, mScanRestriction), aPageUrl);
		}
	}

	/// <summary>
	/// If the scan has already finished, a new start only raises the finished event again.
	/// </summary>
	private void  scan ()
	{
		if (mFinished)
		{
			if (mScannerFinishedEventHandler != null)
				mScannerFinishedEventHandler.Invoke (this, null);
			return ;
		}
		
		// Created here on the scan thread, before any page reader starts.
		mDownloadList = new ArrayList ();
		scanLevel ();	
		
		if (mScannerFinishedEventHandler != null)
			mScannerFinishedEventHandler.Invoke (this, null);
		
		// Set only after the finished handlers return, so a handler calling isFinished still sees
		// false.
		mFinished = true;
	}

	public void  setDownloadKeywordFilters (ArrayList aFilters)
	{
		mDownloadKeywordFilters = aFilters;
	}

	public void  setSpiderKeywordFilters (ArrayList aFilters)
	{
		mSpiderKeywordFilters = aFilters;
	}

	/// <summary>
	/// The live list of running page readers; the scan thread and the handlers change it under a
	/// lock on the list itself.
	/// </summary>
	public ArrayList getCurrentDownloads ()
	{
		return mDownloadList;
	}

	/// <summary>
	/// Null once the reader has finished, since its entry is removed then.
	/// </summary>
	public String getScannerStatus (HttpDownloader downloader)
	{
		if (mDownloadStatusHash.Contains (downloader))
		{
			return (String) mDownloadStatusHash[downloader];
		}
		return null;
	}

	public void  setCookieContainer (CookieContainer aCookies)
	{
		this.mCookies = aCookies;
	}

	/// <summary>
	/// Each pass of the outer loop scans one level: the queue entries from mLastLevelStopIndex up
	/// to the count on entry, while pages found meanwhile are appended after that count and form
	/// the next level. Example: 2 start pages whose links add 5 pages give a queue of 7; level 0
	/// reads entries 0 and 1, and level 1 reads entries 2 to 6.
	/// </summary>
	private void  scanLevel ()
	{
		bool bFinished = false;
		while (!bFinished)
		{
			// Fixed here so that pages appended during the pass wait for the next level.
			mSubPageCountOnEntry = mSubPages.Count;
			int index = mLastLevelStopIndex;
			for (; index < mSubPageCountOnEntry; index++)
			{
				mCurrentPage = (String) mSubPages[index];
				// mCurrentPage is what getCurrentPageAddress reports.
				startNewPageDownloader (mCurrentPage);
				
				//threadpool full?
				if (mDownloadList.Count >= ConfigurationManager.get ().getMaximumScannerThreads ())
				{
					// self throttle
					while (mDownloadList.Count >= ConfigurationManager.get ().getMaximumScannerThreads ())
					{
						// Waits until finished readers leave the list, so no more than the
						// configured number read at once; the limit is read from the configuration
						// on each check.
						Thread.Sleep (50);

					}
				}
				
				//new page? if not wait for loop				
				int pageDifference = mSubPages.Count - index - 1;
				// pageDifference counts queue entries after this one. It is at least 1 until the
				// last page of the level, so the wait only holds there: it lasts while readers run
				// and nothing new is queued, and ends on a new page, when no reader runs, or on
				// cancel.
				if (!mCancelling)
				{
						while (pageDifference < 1 && mDownloadList.Count >= 1)
						{
							Thread.Sleep (50);
							pageDifference = mSubPages.Count - index - 1;
							if (mCancelling)
							{
								break;
							}
						}					
						
				}
				// cancel was called
				if (mCancelling)
				{
					break;
				}
			}
			// wait for all troughput before moving to the deepest level.
			while (mPagesScanned < mSubPageCountOnEntry && !mCancelling)
			{
				// mPagesScanned and mSubPageCountOnEntry both count from the first start page, so
				// this waits until every page queued before this level began has been handled.
				// Example: an entry count of 7 waits for the seventh handled page.
				Thread.Sleep (50);
			}
			// do we've found any new pages to scan?
			if (mSubPages.Count - index == 0)
				break;
			// After a full pass index is the level's end, so no entries past it means no page of
			// the level queued a new page and the scan ends.
			if ((mCancelling) || (mSubLevelsMax != - 1) && (mCurrentLevel >= mSubLevelsMax))
			{
				break;
			}
			else
			{
				// The next level starts where this one stopped.
				mLastLevelStopIndex = index;
			}
			mCurrentLevel += 1;
		}
		return ;
	}
	
	public int getPagesScanned ()
	{
		return mPagesScanned;
	}
	public int getFileLinksFound ()
	{
		return mFileLinks.Count;
	}
	public int getPageLinksFound ()
	{
		return mSubPages.Count;
	}
	public int getCurrentLevel ()
	{
		return mCurrentLevel;
	}
	public int getMaxPages ()
	{
		return mMaxPagesToScan;
	}
	public int getMaxLevels ()
	{
		return mSubLevelsMax;
	}
	public String getStartAddress ()
	{
		return mStartAddress;
	}
	/// <summary>
	/// Null when the address is not a known file link.
	/// </summary>
	public String getReferrer (String aItemUrl)
	{
		DownloadedFile file = (DownloadedFile) mFileLinksHash[aItemUrl];
		
		if (file != null)
			return file.getOriginatingWebPage ();
		
		return null;
	}

	/// <summary>
	/// Resumes the thread suspended by pause; it needs start to have run, since the thread is
	/// created there.
	/// </summary>
	public void  resume ()
	{
		mMyThread.Resume ();
	}
	public ArrayList getSubPageList ()
	{
		return mSubPages;
	}
	public ArrayList getFileLinkList ()
	{
		return mFileLinks;
	}
	public bool isFinished ()
	{
		return mFinished;
	}
	
	public String getCurrentPageAddress ()
	{
		return mCurrentPage;
	}
	public long getTotalDownloadedKb ()
	{
		return mTotalDownloadedKb;
	}
	public string getCurrentStatus ()
	{
		return mCurrentStatus;
	}
	
	/// <summary>
	/// aSourceUrl must be a file link found by this scanner; the path is kept so that
	/// getOriginatingWebPage can map a saved file back to its page.
	/// </summary>
	public void  setLocalPathForFile (String aSourceUrl, String aDownloadDestination)
	{
		DownloadedFile file = (DownloadedFile) mFileLinksHash[aSourceUrl];
		file.setDownloadDestination (aDownloadDestination);
	}
	
	/// <summary>
	/// A linear search over a copy of the values; the local name is compared case-insensitively,
	/// and files with no destination yet are skipped.
	/// </summary>
	public String getOriginatingWebPage (String aLocalFilename)
	{
		ArrayList values = new ArrayList (mFileLinksHash.Values);
		
		for (int index = 0; index < values.Count; index++)
		{
			DownloadedFile file = (DownloadedFile) values[index];
			if (file != null)
			{
				String localFileName = file.getDownloadDestination ();
				if (localFileName != null)
				{
					if (localFileName.ToLower ().Equals (aLocalFilename.ToLower ()))
					{
						return file.getOriginatingWebPage ();
					}
				}
			}
		}
		return null;
	}
	
	public void  addOnScannerFinished (EventHandler handler)
	{
		mScannerFinishedEventHandler = (EventHandler) System.Delegate.Combine (mScannerFinishedEventHandler, handler);
	}
	public void  addOnStatusChanged (EventHandler handler)
	{
		mStatusChangedEventHandler = (EventHandler) System.Delegate.Combine (mStatusChangedEventHandler, handler);
	}
	public void  addOnPageScanned (EventHandler handler)
	{
		mPageScannedEventHandler = (EventHandler) System.Delegate.Combine (mPageScannedEventHandler, handler);
	}
	public void  removeOnPageScanned (EventHandler handler)
	{
		mPageScannedEventHandler = (EventHandler) System.Delegate.Remove (mPageScannedEventHandler, handler);
	}
	public void  addOnNewPageScanner (EventHandler handler)
	{
		mNewPageScannerEventHandler = (EventHandler) System.Delegate.Combine (mNewPageScannerEventHandler, handler);
	}
	public void  removeOnNewPageScanner (EventHandler handler)
	{
		mNewPageScannerEventHandler = (EventHandler) System.Delegate.Remove (mNewPageScannerEventHandler, handler);
	}
	
	/// <summary>
	/// Returns true when the link must be dropped, and a null list drops nothing. When any
	/// inclusive filter exists, a link matching none of them is dropped; a link that passes is then
	/// dropped if any exclusive filter matches. Example: inclusive "gallery" on the whole link with
	/// exclusive "thumb" on the file name drops .../gallery/thumb1.jpg but keeps
	/// .../gallery/big1.jpg.
	/// </summary>
	private bool performKeywordFilteringOnLink (String aLink, ArrayList aFilterList)
	{
		if (aFilterList == null)
		{
			return false;
		}
		
		bool containsInclusiveFilter = false;
		int hitCount = 0;
		// Search for Inclusive filter
		for (int index = 0; index < aFilterList.Count; index++)
		{
			KeywordFilter filter = (KeywordFilter) aFilterList[index];
			if (filter.isInclusive ())
			{
				containsInclusiveFilter = true;
				String keyword = filter.getKeyword ();
				String source = null;
				
				// The fragment chooses what is searched: the whole link, the link without its file
				// name, or the file name alone; the searched text is lowercased, the keyword is
				// not.
				switch (filter.getFragment ())
				{		
					case KeywordFilter.Fragment.NoFragment:			
					{
						source = aLink.ToLower ();
						break;
					}
					case KeywordFilter.Fragment.Path:
					{
						source = LinkFactory.sStripFileNameFromLink (aLink).ToLower ();
						break;
					}
					case KeywordFilter.Fragment.File:
					{
						source = new System.Uri (aLink).LocalPath;
						source = Path.GetFileName (source).ToLower ();
						break;
					}
				}
				
				// A plain substring search, so "cat" also matches "category".
				int pos = source.IndexOf (keyword);
				
				if (pos != - 1)
				{
					hitCount++;
				}
			}
		}
		
		// One inclusive hit is enough to keep the link at this stage.
		if (containsInclusiveFilter)
		{
			// if hit was not found, return true as this link will not be added
			if (hitCount == 0)
				return true;
		}
		// Search for exclusive filter
		for (int index = 0; index < aFilterList.Count; index++)
		{
			KeywordFilter filter = (KeywordFilter) aFilterList[index];
			String keyword = filter.getKeyword ();
			if (!filter.isInclusive ())
			{
				String source = null;
				
				switch (filter.getFragment ())
				{
					case KeywordFilter.Fragment.NoFragment:			
					{
						source = aLink.ToLower ();
						break;
					}
					case KeywordFilter.Fragment.Path:
					{
						source = LinkFactory.sStripFileNameFromLink (aLink).ToLower ();
						break;
					}
					case KeywordFilter.Fragment.File:
					{
						source = new System.Uri (aLink).LocalPath;
						source = Path.GetFileName (source).ToLower ();
						break;
					}
				}
				
				int pos = source.IndexOf (keyword);
				if (pos != - 1)
				{
					// Yep we got it!
					return true;
				}
			}
		}
		return false;
	}
	
	/// <summary>
	/// Walks backwards so RemoveAt does not shift entries not yet checked; the list is changed in
	/// place and also returned.
	/// </summary>
	private ArrayList removeNonCompliantLinks (ArrayList aLinkList, int aRestriction)
	{
		for (int index = aLinkList.Count - 1; index >= 0; index--)
		{
			if (!LinkFactory.sIsLinkComplyingWithScanRestriction (aRestriction, (String) aLinkList[index], mStartAddress))
			{
				aLinkList.RemoveAt (index);
			}
		}
		return aLinkList;
	}
	
	/// <summary>
	/// Keeps only links whose extension is in the filter manager's item extension list, compared
	/// case-sensitively; a link with no extension is removed.
	/// </summary>
	private ArrayList removeFilesNotSelected (ArrayList aFileList)
	{
		ArrayList extList = mFilterManager.getItemExtensionList ();
		
		for (int index = aFileList.Count - 1; index >= 0; index--)
		{
			String ext = Utility.getFileExtension (new System.Uri ((String) aFileList[index]).LocalPath);
            bool bFound = false;

			if (ext != null)
			{
				for (int extIndex = 0; extIndex < extList.Count; extIndex++)
				{
					String filtExt = (String) extList[extIndex];
					if (ext.Equals (filtExt))
					{
                        bFound = true;
						break;
					}
				}
			}
            if (bFound == false)
			    aFileList.RemoveAt (index);
		}
		return aFileList;
	}
	
	/// <summary>
	/// Moves page links whose extension is in the exclude list into the file links, without adding
	/// one already there; both lists are changed in place.
	/// </summary>
	private void  moveNonWebPageLinks (ref ArrayList aRegularLinks, ref ArrayList aFileLinks)
	{
		for (int index = aRegularLinks.Count - 1; index >= 0; index--)
		{
			String regLink = (String) aRegularLinks[index];

			String extension = Utility.getFileExtension (new System.Uri (regLink).LocalPath);
			
			if (extension != null)
			{
				ArrayList excludeFilters = mFilterManager.getExcludeList ();
				for (int extIndex = 0; extIndex < excludeFilters.Count; extIndex++)
				{
					String filtExt = (String) excludeFilters[extIndex];
					if (extension.Equals (filtExt))
					{
						aRegularLinks.RemoveAt (index);
						if (!aFileLinks.Contains (regLink))
						{
							aFileLinks.Add (regLink);
						}
						break;
					}
				}
			}
		}
		return ;
	}
	
	/// <summary>
	/// Makes each link absolute against the page address, dropping those LinkFactory turns into
	/// null and any duplicates.
	/// </summary>
	private ArrayList createValidLinks (String aSourceUrl, ArrayList aLinks)
	{
		Hashtable output = new Hashtable ();
		for (int index = 0; index < aLinks.Count; index++)
		{
			String link = (String) aLinks[index];
			link = LinkFactory.sCreateValidLink (aSourceUrl, link);
			if ((link != null) && (!output.Contains (link)))
			{
				output.Add (link, null);
			}
		}
		
		// Hashtable keys come back in no set order, so the page's link order is not kept.
		return new ArrayList (output.Keys);
	}
	
	private void extractPageLinks(HtmlParser aParser)
	{
		if ((mSubLevelsMax == (-1)) || (mCurrentLevel < mSubLevelsMax))
		{
			addPageLinks (aParser.getAllPageLinks (mScanRestriction), aParser.getPageUrl ());
		}
	}

	/// <summary>
	/// Queues the pages not queued yet, while the page limit (-1 for none) allows.
	/// </summary>
	private void addPageLinks(ArrayList links, String aPageUrl)
	{
			if (links != null)
			{
				for (int index = 0; index < links.Count; index++)
				{
					String link = (String) links[index];
					// A link is queued only once, only if the spider keyword filters keep it, and
					// only while the queue is under the limit, which the start pages count toward.
					// Example: a limit of 10 with 3 start pages leaves room for 7 found pages.
					if (!mSubPagesHash.ContainsKey (link) && !performKeywordFilteringOnLink (link, mSpiderKeywordFilters)
						&& (mMaxPagesToScan == -1 || mSubPages.Count < mMaxPagesToScan))
					{
						// The page the link was found on becomes its referer when it is read.
						DownloadedFile file = new DownloadedFile (link, aPageUrl);
						mSubPagesHash.Add (link, file);
						mSubPages.Add (link);
					}
				}
			}
	}
	
	private void  extractFileLinks (HtmlParser aParser)
	{
		addFileLinks (aParser.getAllImageLinks (mDownloadRestriction), aParser.getPageUrl ());
	}

	private void  addFileLinks (ArrayList links, String aPageUrl)
	{
		if (links != null)
		{
			for (int index = 0; index < links.Count; index++)
			{
				String link = (String) links[index];
				// Each file link is kept once, with the first page it was found on as its referer;
				// the download keyword filters apply here.
				if (!mFileLinksHash.ContainsKey (link) && !performKeywordFilteringOnLink (link, mDownloadKeywordFilters))
				{
					DownloadedFile file = new DownloadedFile (link, aPageUrl);
					mFileLinksHash.Add (link, file);
					mFileLinks.Add (link);
				}
			}
		}
	}
	
	private void  setCurrentStatus (String aStatus)
	{
		this.mCurrentStatus = aStatus;
		if (mStatusChangedEventHandler != null)
		{
			mStatusChangedEventHandler.Invoke (this, null);
		}
	}
	#region Delegates and Events

	private EventHandler onPageDownloadedEventHandler;
	private EventHandler onPageDownloadTimeOutEventHandler;
	private EventHandler mScannerFinishedEventHandler;
	private EventHandler mPageScannedEventHandler;
	private EventHandler mNewPageScannerEventHandler;
	
	private EventHandler mStatusChangedEventHandler;

	#endregion
	
	static String sFILELISTDELIMStr;
	
	static String sSTATUS_PARSING;
	static String sSTATUS_DOWNLOADING;
	static String sSTATUS_TIMEOUT;
	private String mStartAddress;
	/// <summary>
	/// Page queue of start pages first, then each level's finds; mSubPagesHash maps each queued
	/// address to its DownloadedFile and keeps it from being queued twice.
	/// </summary>
	private ArrayList mSubPages;
	/// <summary>
	/// File links in the order found; WebRipperJob downloads from this same list.
	/// </summary>
	private ArrayList mFileLinks;
	
	private Hashtable mSubPagesHash;
	/// <summary>
	/// Maps each file link to its DownloadedFile, holding the page it was found on and, once set,
	/// its local path.
	/// </summary>
	private Hashtable mFileLinksHash;
	
	/// <summary>
	/// Running page readers, whose count drives the throttling in scanLevel.
	/// </summary>
	private ArrayList mDownloadList;
	private Hashtable mDownloadStatusHash;
		
	private ArrayList mDownloadKeywordFilters;
	private ArrayList mSpiderKeywordFilters;
	
	private CookieContainer mCookies;	
	private long mTotalDownloadedKb;
	/// <summary>
	/// Queue count when the current level began; the level covers entries from mLastLevelStopIndex
	/// up to it.
	/// </summary>
	private int mSubPageCountOnEntry;
	/// <summary>
	/// Pages handled since the scan began, whether read or failed.
	/// </summary>
	private int mPagesScanned;
	private int mCurrentLevel;
	private int mSubLevelsMax;
	private int mLastLevelStopIndex;
	
	private int mMaxPagesToScan;
	private Thread mMyThread;
	private bool mFinished;
	private String mCurrentPage;
	private int mScanRestriction;
	private int mDownloadRestriction;
	private FilterManager mFilterManager;
	private int mTimeOutSecs;
	private String mCurrentStatus;
	private bool mCancelling;
	
	private String mItemLinksFileName;
	private String mPageLinksFileName;
}
