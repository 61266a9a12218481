/*
 * Pulls link addresses out of one downloaded HTML page so a crawl can pick the pages to scan next
 * and the item files to fetch. The constructor splits the page into lines, reads the filter lists
 * and works out the page domain, the job's domain and start folder, and the base path that
 * relative links resolve against. getAllImageLinks and getAllPageLinks find candidates by
 * searching the lines for known extensions and by reading tag attributes. Each candidate goes
 * through makeValidLink to become an absolute address, is filtered by the scan restriction and the
 * ignore or exclude lists, and is kept once. getAllImageLinks stores the folders of the images it
 * keeps when the configuration enables generated folders, and getAllPageLinks adds them, so they
 * appear only if getAllImageLinks runs first.
 */
using System;
using System.Collections;
using System.Globalization;
using System.Windows.Forms;

partial class HtmlParser : HtmlParser2
{
	
	/// <summary>
	/// One entry per text line of the page, split in the constructor; getAllLinksWithExtension
	/// searches it line by line, so a link broken across a line break is not found.
	/// </summary>
	string[] mHtmlContent, mHtmlContentLower;
	string mRemainingContent;
	Uri mSourceAddress;
	/// <summary>
	/// Job start address with its file name stripped by LinkFactory; boundToPath keeps only links
	/// that begin with it.
	/// </summary>
	string mJobStartFolder;
	string mPageDomain;
	/// <summary>
	/// Scheme and authority of the job's start address; boundToHost keeps only links that begin
	/// with it followed by "/".
	/// </summary>
	string mJobDomain; 
	/// <summary>
	/// Value of the first base tag's href, else the page's local path; makeValidLink resolves
	/// ordinary relative links from its folder.
	/// </summary>
	string mBasePath;
	string mIgnoreAddress;
	ArrayList mItemExtensionList;
	ArrayList mWebpageExtensionList;
	ArrayList mExcludeList;
	/// <summary>
	/// Folders of the item links kept by the last getAllImageLinks call, set only when the
	/// configuration enables generated folders; getAllPageLinks rewrites and filters this list in
	/// place before adding it.
	/// </summary>
	ArrayList mGeneratedFolderList;
	

	#region CONSTANTS

	static string sLINEDELIMSTR = Environment.NewLine ;
	static string sHTTPStr = "http";
	static string sSPACEStr = " ";
	static string sEQUALSStr = "=";
	static string sDOUBLEQUOTEStr = "\"";
	static string sSINGLEQUOTEStr = "'";
	static string sPARANTHESISSTARTStr = "(";
	static string sPARANTHESISENDStr = ")";
	static string sLARGERStr = ">";
	static string sSMALLERStr = "<";
	static string sHTTPFullStr = "http://";
	static string sBACKSLASHStr = @"\";
	static string sFWDSLASHStr =  "/";
	static string sDOTDOTStr = "..";
	static string sSINGLEDOTStr = ".";
	static string sDOTSLASHStr = "./";
	static string sDOTDOTSLASHStr = "../";

	static string sMAILTOStr = "mailto:";
	static string sJAVASCRIPTStr = "javascript";

	static string sANCHORTAGStr = "a";
	static string sHREFATTRStr = "href";
	static string sAREATAGStr = "area";
	static string sFRAMETAGStr = "frame";
	static string sSRCATTRStr = "src";
	static string sBASETAGStr = "base";

	#endregion

	/// <summary>
	/// Invariant-culture comparer, so the searches behave the same whatever the machine's culture;
	/// calls pass IgnoreCase where case must not matter.
	/// </summary>
	CompareInfo mCompareInfo;

	#region CONSTRUCTOR

	public HtmlParser(string aJobStartAddress, string aHtmlContent, string aSourceAddress, FilterManager aFilterManager)
		: base( aHtmlContent, aJobStartAddress, aSourceAddress )
	{
		if (mCompareInfo == null)
		{
			CultureInfo lCulture = CultureInfo.InvariantCulture;
			mCompareInfo = lCulture.CompareInfo;
		}
		
		mIgnoreAddress = aFilterManager.getIgnoreAddress( ) ;
		mExcludeList = aFilterManager.getExcludeList( ) ;
		mItemExtensionList = aFilterManager.getItemExtensionList( ) ;
		mWebpageExtensionList = aFilterManager.getWebPageExtensionList( ) ;

		// Each character of the newline string is a separate delimiter, so with "\r\n" a CRLF line
		// end also yields an empty entry, which the scans pass over.
		char[] lDelims = sLINEDELIMSTR.ToCharArray( ) ;
		mHtmlContent = aHtmlContent.Split( lDelims ) ;

		Uri lUri = new Uri( aSourceAddress ) ;
		mSourceAddress = new Uri( lUri.AbsoluteUri ) ;

		mJobStartFolder = stripFileNameFromLink( aJobStartAddress ) ;
		// Needs mSourceAddress set first, because getBasePath falls back to its local path.
		mBasePath = getBasePath( ) ;
		mPageDomain = mSourceAddress.GetLeftPart( UriPartial.Authority ) ;
		mJobDomain = new Uri( aJobStartAddress ).GetLeftPart( UriPartial.Authority ) ;

	}

	/// <summary>
	/// A parser of no content, which makes the links of the page aSourceAddress valid for
	/// LinkFactory.sCreateValidLink. With no web page extensions, text before the first "/" that
	/// holds a dot is read as a host name.
	/// </summary>
	internal HtmlParser( string aSourceAddress ) : base( "", aSourceAddress, aSourceAddress )
	{
		// Only the comparer, web page list, address, base path and page domain are set; the filter
		// lists, job domain and start folder stay null, so this parser serves makeValidLink rather
		// than the link scans.
		mCompareInfo = CultureInfo.InvariantCulture.CompareInfo;
		mWebpageExtensionList = new ArrayList();
		mSourceAddress = new Uri( new Uri( aSourceAddress ).AbsoluteUri );
		mBasePath = getBasePath( );
		mPageDomain = mSourceAddress.GetLeftPart( UriPartial.Authority );
	}
	#endregion 

	#region PUBLIC

	/// <summary>
	/// Collects item links for each item extension in first-seen order, each link once. Returns
	/// null when no pass extracted any link text, and an empty list when every link was rejected.
	/// </summary>
	public ArrayList	getAllImageLinks( int restriction )
	{
		ArrayList lImageList = null ;
		Hashtable lHT = null ;

		for ( int i = 0 ; i < mItemExtensionList.Count ; ++i )
		{
			string lExtension = (string) mItemExtensionList[i] ;
			ArrayList lTempList = this.getAllLinksWithExtension( lExtension,  false) ;
			
			if ( lTempList != null )
			{
				if ( lImageList == null )
				{
					lImageList = new ArrayList( lTempList.Count ) ;
					lHT = new Hashtable( lTempList.Count ) ;
				}

				for ( int k = 0 ; k < lTempList.Count ; ++k )
				{
					string lLink = (string) lTempList[k] ;

					if ( lLink != null )
					{
						if ( ! lHT.ContainsKey( lLink ) ) 
						{
							// Only the link is lower-cased before the prefix test, so the test
							// expects a lower-case ignore address.
							if ( ! lLink.ToLower().StartsWith( this.mIgnoreAddress ) && 
								  this.isLinkComplyingWithScanRestriction( restriction, lLink ) )
							{
								lImageList.Add(  lLink ) ;
								lHT.Add( lLink, null ) ;
							}
						}						
					}
				}
				// Rebuilt after each extension pass from the whole list so far, so after the loop
				// it holds the folder of every kept item link, repeats included; getAllPageLinks
				// drops the repeats through its table.
				if ( ConfigurationManager.get().getScanGeneratedFolders() )
				{
					this.mGeneratedFolderList = this.generateFolderList( lImageList ) ;
				}
			}
		}
		return lImageList ;
	}

	/// <summary>
	/// Gathers page links from six sources in turn: extension matches, frame src, area href, anchor
	/// href, script addresses and generated folders. Each source is filtered and merged into one
	/// shared Hashtable, and the result is rebuilt from the table's keys after each merge, so the
	/// returned order follows the table rather than the page. Returns null when no source produced
	/// a list.
	/// </summary>
	public ArrayList	getAllPageLinks( int restriction )
	{
		ArrayList lPageList = null ;
		Hashtable lHT = null ;

		for ( int i = 0 ; i < mWebpageExtensionList.Count ; ++i )
		{
			string lExtension = (string)mWebpageExtensionList[i] ;
			ArrayList lTempList = this.getAllLinksWithExtension( lExtension, true ) ;

			// filter out the offending links before they are added
			if ( lTempList != null )
			{
				// Walks backwards so RemoveAt does not shift entries not yet visited; these links
				// are already absolute from getAllLinksWithExtension, so only the restriction is
				// applied.
				for ( int k = lTempList.Count - 1 ; k > -1 ; --k )
				{
					string lNewLink = (string) lTempList[k];

					if ( ! isLinkComplyingWithScanRestriction( restriction , lNewLink) )
					{
						lTempList.RemoveAt( k ) ;
					}
					else
					{
						lTempList[k]= lNewLink ;
					}
				}

				// make sure pages extensions in the exclude list are not added
				this.excludePages( lTempList ) ;
			}

			// remove dups
			if ( lTempList != null )
			{
				// lHT is created together with lPageList, so from here on it exists and each later
				// source merges into it, which removes duplicates across sources too.
				if ( lPageList == null )
				{
					lPageList = new ArrayList( lTempList.Count ) ;
					lHT = new Hashtable( lTempList.Count );
				}
				
				HtmlParser.addUniqueEntries( ref lHT, lTempList );

				// The shared table holds the links of every pass so far, each once.
				lPageList = new ArrayList( lHT.Keys ) ;
			}

		}

		// get frame src attributes
		ArrayList lFrameList = this.getAllAttributesOfType( sFRAMETAGStr, sSRCATTRStr ) ;

		if ( lFrameList != null )
		{
			for ( int k = lFrameList.Count - 1 ; k > -1 ; --k )
			{
				string lNewLink = (string) lFrameList[k] ;
				// makeValidLink returns null for mail, script-only or unparsable values, and the
				// restriction check rejects null, so no null key reaches the Hashtable.
				lNewLink = makeValidLink( lNewLink ) ;
				if ( ! isLinkComplyingWithScanRestriction( restriction , lNewLink) )
				{
					lFrameList.RemoveAt( k ) ;
				}
				else
				{
					lFrameList[k]= lNewLink ;
				}
			}

			if ( lPageList == null )
			{
				lPageList = new ArrayList( lFrameList.Count ) ;
				lHT = new Hashtable( lFrameList.Count );
			}
							
			HtmlParser.addUniqueEntries( ref lHT, lFrameList );

			lPageList = new ArrayList( lHT.Keys ) ;
		}

		ArrayList lAreaList =  this.getAllAttributesOfType( sAREATAGStr, sHREFATTRStr ) ;
		if ( lAreaList != null )
		{
			for ( int k = lAreaList.Count - 1 ; k > -1 ; --k )
			{
				string lNewLink = (string) lAreaList[k] ;
				lNewLink = makeValidLink( lNewLink ) ;
				if ( ! isLinkComplyingWithScanRestriction( restriction , lNewLink) )
				{
					lAreaList.RemoveAt( k ) ;
				}
				else
				{
					lAreaList[k]= lNewLink ;
				}
			}

			// file links in the exclude list are not scanned as pages
			this.excludePages( lAreaList ) ;

			if ( lPageList == null )
			{
				lPageList = new ArrayList( lAreaList.Count ) ;
				lHT = new Hashtable(lAreaList.Count);
			}
							
			HtmlParser.addUniqueEntries( ref lHT, lAreaList );

			lPageList = new ArrayList( lHT.Keys ) ;
		}
		
		ArrayList lAnchorList =  this.getAllAttributesOfType( sANCHORTAGStr, sHREFATTRStr ) ;
		if ( lAnchorList != null )
		{
			for ( int k = lAnchorList.Count - 1 ; k > -1 ; --k )
			{
				string lNewLink = (string) lAnchorList[k] ;
				lNewLink = makeValidLink( lNewLink ) ;

				if ( ! isLinkComplyingWithScanRestriction( restriction , lNewLink) )
				{
					lAnchorList.RemoveAt( k ) ;
				}
				else
				{
					lAnchorList[k]= lNewLink ;
				}
			}

			// file links in the exclude list are not scanned as pages
			this.excludePages( lAnchorList ) ;

			if ( lPageList == null )
			{
				lPageList = new ArrayList( lAnchorList.Count ) ;
				lHT = new Hashtable(lAnchorList.Count);
			}
							
			HtmlParser.addUniqueEntries( ref lHT, lAnchorList );

			lPageList = new ArrayList( lHT.Keys ) ;
		}

		// An address found in an anchor's javascript href resolves to the same string here as in
		// the anchor pass, so the table keeps it once.
		ArrayList lScriptList = this.getAllScriptSiteLinks(restriction);

		if ( lScriptList != null )
		{
			for ( int i = lScriptList.Count - 1 ; i > -1 ; --i )
			{
				string lNewLink = (string) lScriptList[i] ;
				lNewLink = this.makeValidLink( lNewLink ) ;
				
				if ( ! isLinkComplyingWithScanRestriction( restriction , lNewLink) )
				{
					lScriptList.RemoveAt( i ) ;
				}
				else
				{
					lScriptList[i]= lNewLink ;
				}
				
			}
			
			// file links in the exclude list are not scanned as pages
			this.excludePages( lScriptList ) ;

			if ( lPageList == null )
			{
				lPageList = new ArrayList( lScriptList.Count ) ;
				lHT = new Hashtable( lScriptList.Count ) ;
			}
			
			HtmlParser.addUniqueEntries( ref lHT, lScriptList );
		
			lPageList = new ArrayList( lHT.Keys ) ;
		}
				
		// Set only by an earlier getAllImageLinks call; entries failing the restriction are
		// removed from the field itself.
		if ( this.mGeneratedFolderList != null )
		{
			for ( int i = mGeneratedFolderList.Count - 1 ; i > -1 ; --i )
			{
				string lNewLink = (string) this.mGeneratedFolderList[i] ;
				lNewLink = this.makeValidLink( lNewLink ) ;

				if ( ! isLinkComplyingWithScanRestriction( restriction , lNewLink) )
				{
					mGeneratedFolderList.RemoveAt( i ) ;
				}
				else
				{
					mGeneratedFolderList[i]= lNewLink ;
				}
			}

			if ( lPageList == null )
			{
				lPageList = new ArrayList( this.mGeneratedFolderList.Count ) ;
				lHT = new Hashtable( this.mGeneratedFolderList.Count ) ;
			}
			
			HtmlParser.addUniqueEntries( ref lHT, mGeneratedFolderList );

			lPageList = new ArrayList( lHT.Keys ) ;
		}
		return lPageList ;
	}

	public string getPageUrl()
	{
		return this.mSourceAddress.AbsoluteUri ;
	}
	#endregion

	#region PRIVATE
	
	string	getBasePath( )
	{
		ArrayList lBaseTagList =  this.getAllAttributesOfType( sBASETAGStr, sHREFATTRStr ) ;
		if ( lBaseTagList != null )
		{
			string lBasePath = (string)lBaseTagList[0] ;
			if ( lBasePath != null )
			{
				return lBasePath ;
			}
		}

		this.mBasePath = this.mSourceAddress.LocalPath ;
		return this.mBasePath ;
	}

	/// <summary>
	/// Adds each link of aNewList as a key not yet present, so repeats inside aNewList are also
	/// kept once; the values stay null and only the keys are read.
	/// </summary>
	static void addUniqueEntries( ref Hashtable aExistingList, ArrayList aNewList )
	{
		for ( int i = 0 ; i < aNewList.Count ; ++i )
		{
			string lNewLink = (string) aNewList[i] ;
			if ( ! aExistingList.ContainsKey(  lNewLink ) ) 
			{
				aExistingList.Add( lNewLink, null ) ;
			}
		}
	}

	
	/// <summary>
	/// Maps each file link to its folder through LinkFactory, one entry per link with repeats kept;
	/// returns null for an empty list.
	/// </summary>
	ArrayList	generateFolderList( ArrayList fileList )
	{
		ArrayList folderList = null ;
		if ( fileList.Count > 0 )
		{
			for ( int i = 0 ; i < fileList.Count ; ++i )
			{
				string lFileName = (string) fileList[i] ;
				string lFolder = this.stripFileNameFromLink( lFileName ) ;
				if ( folderList == null )
				{
					folderList = new ArrayList() ;
				}
				folderList.Add( lFolder ) ;
			}
		}
		return folderList ;
	}

	/// <summary>
	/// boundToHost keeps links on the job's domain and boundToPath keeps links under its start
	/// folder; any other value keeps everything. A null link is never kept.
	/// </summary>
	bool  isLinkComplyingWithScanRestriction( int aRestriction , string aLink )
	{
		if ( aLink == null )
		{
			return false ;
		}

		switch	( aRestriction )
		{
			case (int)LinkFactory.LinkRequirements.boundToHost : // domain restriction
				return aLink.StartsWith(  this.mJobDomain + "/" ) ;
			case (int)LinkFactory.LinkRequirements.boundToPath : // folder restriction
				return aLink.StartsWith( this.mJobStartFolder ) ;
			default :
				return true ;
		}
	}

	 /// <summary>
	 /// Page extensions win over the exclude list: with ".html" as a page extension and ".zip"
	 /// excluded, "a.zip" is excluded while "a.html" and "a" are kept. EndsWith is case-sensitive
	 /// here, so "a.ZIP" or "a.zip?x=1" is not excluded.
	 /// </summary>
	 bool excludeFromPageScan( string aLink )
	{
		for ( int i = 0 ; i < this.mWebpageExtensionList.Count ; ++i )
		{
			string lExtension = (string) this.mWebpageExtensionList[i] ;
			if ( aLink.EndsWith( lExtension ) )
			{
				return false ;
			}
		}

		for ( int i = 0 ; i < mExcludeList.Count ; ++i )
		{
			string lExtension =  (string) mExcludeList[i] ;
			if ( aLink.EndsWith( lExtension ) )
			{
				return true;
			}
		}
		return false ;
	}

	/// <summary>
	/// Walks backwards so each RemoveAt leaves the entries still to be checked in place.
	/// </summary>
	void	excludePages( ArrayList aLinks )
	{
		for ( int i = aLinks.Count - 1 ; i >= 0 ; --i )
		{
			string lLink = (string) aLinks[i] ;
			if ( this.excludeFromPageScan( lLink ) )
			{
				aLinks.RemoveAt( i ) ;
			}
		}
	}

	string	makeValidFolderUpLink( string aSourcePageLink, string aRelativeLink )
	{
		string lFolderLink = this.mPageDomain;
		
		int lLastIndex = mCompareInfo.LastIndexOf( aRelativeLink,  sDOTDOTSLASHStr, CompareOptions.IgnoreCase ) ;
		int lNumUps = lLastIndex/3 ;
		if ( lNumUps > 0 )
		{
		aRelativeLink = aRelativeLink.Substring( lLastIndex, aRelativeLink.Length - lLastIndex ) ;
		}
		string []lSegs = mSourceAddress.Segments ;
		string lLast = lSegs[ lSegs.Length - 1 ] ;

		if ( ! lLast.EndsWith( sFWDSLASHStr ) )
		{
			++lNumUps ;
		}
		// With more levels than segments the loop does not run, so only the page domain is kept
		// and "/" is added below.
		for ( int i = 0 ; i < lSegs.Length - lNumUps ; ++i )
		{
			lFolderLink = lFolderLink + lSegs[i] ;
		}
		if ( ! lFolderLink.EndsWith( sFWDSLASHStr ) )
		{
			lFolderLink = lFolderLink + sFWDSLASHStr ;
		}
		
		lFolderLink = lFolderLink + aRelativeLink ;
		
		return lFolderLink ;
	}
	string stripFileNameFromLink( string aLink )
	{
		return LinkFactory.sStripFileNameFromLink( aLink ) ;
	}

	/// <summary>
	/// The absolute address of a link found on this page, or null for none: scripting is taken
	/// off, mail and script links give none, a link that starts with a host name gets "http://",
	/// "../" goes up from the page's folder, "/" starts at the page's domain, and any other link
	/// is taken from the folder of the base path (a base tag, else the page's own path).
	/// </summary>
	internal string makeValidLink( string aLink )
	{
		if ( aLink == null )
		{
			return null ;
		}
		// Scripting is stripped first, so "javascript:go('a.html')" becomes "a.html" and is
		// resolved; text that stripScripting leaves as it is and that starts with "javascript" in
		// any case is dropped below.
		string lLink = this.stripScripting( aLink.Trim( ) ).Trim( ) ;
		string lLower = lLink.ToLower( ) ;
		if ( lLink.Length == 0 || lLower.StartsWith( sMAILTOStr ) || lLower.StartsWith( sJAVASCRIPTStr ) )
		{
			return null ;
		}
		lLink = lLink.Replace( sBACKSLASHStr, sFWDSLASHStr ) ;

		// A single leading "./" is removed, so "./a.gif" resolves from the base folder like
		// "a.gif".
		if ( lLink.StartsWith( sDOTSLASHStr ) )
		{
			lLink = lLink.Substring( sDOTSLASHStr.Length ) ;
		}
		if ( ! lLower.StartsWith( sHTTPFullStr ) && ! lLower.StartsWith( "https://" ) )
		{
			if ( this.isDomainInLink( lLink ) )
			{
				lLink = sHTTPFullStr + lLink ;
			}
			else if ( lLink.StartsWith( sDOTDOTSLASHStr ) )
			{
				lLink = this.makeValidFolderUpLink( this.mSourceAddress.AbsoluteUri, lLink ) ;
			}
			else if ( lLink.StartsWith( sFWDSLASHStr ) )
			{
				lLink = this.mPageDomain + lLink ;
			}
			else
			{
				string lBase = this.mBasePath ;
				if ( ! lBase.ToLower( ).StartsWith( sHTTPStr ) )
				{
					lBase = this.mPageDomain + lBase ;
				}
				lLink = this.stripFileNameFromLink( lBase ) + lLink ;
			}
		}

		Uri lUri ;
		// Text that Uri cannot parse as absolute gives null, which the callers drop; AbsoluteUri
		// also resolves any "../" left by makeValidFolderUpLink.
		if ( ! Uri.TryCreate( lLink, UriKind.Absolute, out lUri ) )
		{
			return null ;
		}
		return lUri.AbsoluteUri ;
	}

	/// <summary>
	/// The addresses written inside javascript in an href or onclick attribute, taken out with
	/// stripScripting; null when there are none. The caller makes them valid and applies the
	/// restriction.
	/// </summary>
	ArrayList getAllScriptSiteLinks( int aRestriction )
	{
		ArrayList lLinks = null ;
		string[] lAttributes = { sHREFATTRStr, "onclick" } ;
		for ( int i = 0 ; i < lAttributes.Length ; ++i )
		{
			ArrayList lValues = this.getAllAttributesOfType( lAttributes[i] ) ;
			for ( int k = 0 ; lValues != null && k < lValues.Count ; ++k )
			{
				string lValue = (string) lValues[k] ;
				string lLink = this.stripScripting( lValue ) ;
				// An unchanged value means no quoted text was cut out, so plain href values are
				// skipped here and left to the anchor pass.
				if ( lLink != lValue )
				{
					if ( lLinks == null )
					{
						lLinks = new ArrayList( ) ;
					}
					lLinks.Add( lLink ) ;
				}
			}
		}
		return lLinks ;
	}

	/// <summary>
	/// Returns the text between the first two single quotes of a value holding "javascript"
	/// (matched case-sensitively), else the value itself. Example:
	/// "javascript:openWin('page.html')" has quotes at 19 and 29, giving Substring(20, 9) =
	/// "page.html". The first quoted argument is taken whatever function it belongs to.
	/// </summary>
	string stripScripting( string aLink )
	{
		if ( aLink.IndexOf( sJAVASCRIPTStr ) != -1 )
		{
			int lFirstIndex = mCompareInfo.IndexOf( aLink,  sSINGLEQUOTEStr );
			int lNextIndex = lFirstIndex + 1;
			int lSecondIndex = mCompareInfo.IndexOf( aLink, sSINGLEQUOTEStr, lNextIndex );

			if (lFirstIndex != -1 && lSecondIndex != -1 )
			{
				return aLink.Substring( lNextIndex, lSecondIndex - lFirstIndex - 1 ) ;
			}
		}
		return aLink ;
	}

	/// <summary>
	/// Get all links in the content that contain the given extension
	/// </summary>
	ArrayList	getAllLinksWithExtension( string aExtension, bool aIsWebPage )
	{
		ArrayList lLinkList = null ;

		for ( int i = 0  ; i < mHtmlContent.Length ; ++i )
		{
			
			string lLine = mHtmlContent[i] ;
			
			// k is the scan start in the line; after each match it moves to the match's last
			// character, so the backward search for the next match never reaches the opening
			// delimiter of the previous link.
			for ( int k = 0 ; k < lLine.Length	; )
			{
				int lMatchIndex = mCompareInfo.IndexOf(  lLine ,  aExtension ,  k , CompareOptions.IgnoreCase ) ;
			
				if ( lMatchIndex == -1 )
				{
					break ;
				}
				int lLinkBegin ;
				
				int lLinkEnd = lLine.Length ;

				// Counts the characters from the scan start k up to and including the match start,
				// for the backward searches below. It is 1 when the extension starts right at k,
				// which the next check treats as the end of this line.
				int lLength = lMatchIndex - k + 1 ;

				if ( lLength == 1 ) //pdf.html matches pdf, which is out of bounds return string
				{
					break ;
				}
				// find the first " ' or = which are to immediate left of the extensions

				int lSingle = mCompareInfo.LastIndexOf( lLine, sSINGLEQUOTEStr, lMatchIndex, lLength, CompareOptions.IgnoreCase ) ;
				int lDouble = mCompareInfo.LastIndexOf( lLine, sDOUBLEQUOTEStr, lMatchIndex, lLength, CompareOptions.IgnoreCase ) ;
				int lEqualsSign = mCompareInfo.LastIndexOf( lLine, sEQUALSStr, lMatchIndex, lLength, CompareOptions.IgnoreCase ) ;
				int lHttpMatch = mCompareInfo.LastIndexOf( lLine, sHTTPStr, lMatchIndex, lLength, CompareOptions.IgnoreCase ) ;
				int lParanthesisStart = mCompareInfo.LastIndexOf( lLine, sPARANTHESISSTARTStr, lMatchIndex, lLength, CompareOptions.IgnoreCase );
				int lLarger = mCompareInfo.LastIndexOf( lLine, sLARGERStr, lMatchIndex, lLength, CompareOptions.IgnoreCase ) ;
				int lSmaller = mCompareInfo.LastIndexOf( lLine, sSMALLERStr, lMatchIndex, lLength, CompareOptions.IgnoreCase ) ;

				if ( lDouble > lSingle )
				{
					lSingle = lDouble ;
				}
				if ( lEqualsSign > lSingle )
				{
					lSingle = lEqualsSign ;
				}
				if ( lHttpMatch > lSingle )
				{
					lSingle = lHttpMatch  - 1;
				}
				if ( lParanthesisStart > lSingle )
				{
					lSingle = lParanthesisStart ;
				}

				if ( lLarger > lSingle )
				{
					lSingle = lLarger ;
				}
				if ( lSmaller > lSingle )
				{
					lSingle = lSmaller ;
				}
				// No delimiter before the match means no link text here, and scanning moves past
				// the match.
				if (	lSingle == -1 )
				{
					k = lMatchIndex + aExtension.Length - 1 ; // move to the last character of the match
				}
				else
				{
					// lets find the element end
					
					// no ambiguity in these
					lLinkEnd = lLine.Length - 1 ;

					// Page links end at the nearest ' " > space ) < from the match on, which keeps
					// query strings: a quoted "page.php?id=3" is taken whole. When none lies
					// before the line's last character, the link ends right after the extension.
					// Item links always end there, so "a.gif?x=1" yields "a.gif".
					if ( aIsWebPage ) //can't do this with images
					{
						int lSingleEnd =  mCompareInfo.IndexOf( lLine, sSINGLEQUOTEStr, lMatchIndex, CompareOptions.IgnoreCase ) ;
						int lDoubleEnd = mCompareInfo.IndexOf( lLine, sDOUBLEQUOTEStr, lMatchIndex, CompareOptions.IgnoreCase ) ;
						int lLargerThan = mCompareInfo.IndexOf( lLine, sLARGERStr, lMatchIndex, CompareOptions.IgnoreCase ) ;
						int lSpace = mCompareInfo.IndexOf( lLine, sSPACEStr, lMatchIndex, CompareOptions.IgnoreCase ) ;
						int lParanEnd = mCompareInfo.IndexOf( lLine, sPARANTHESISENDStr, lMatchIndex, CompareOptions.IgnoreCase );
						int lSmallerThan = mCompareInfo.IndexOf( lLine, sSMALLERStr, lMatchIndex, CompareOptions.IgnoreCase ) ;



						if ( lSingleEnd     < lLinkEnd && lSingleEnd != -1 )
						{
							lLinkEnd = lSingleEnd ;
						}
						if ( lDoubleEnd     < lLinkEnd && lDoubleEnd != -1 )
						{
							lLinkEnd = lDoubleEnd ;
						}
						if ( lLargerThan    < lLinkEnd && lLargerThan != -1)
						{
							lLinkEnd = lLargerThan ;
						}
						if ( lSpace         < lLinkEnd && lSpace != -1 )
						{
							lLinkEnd = lSpace ;
						}
						if ( lParanEnd < lLinkEnd && lParanEnd != -1 )
						{
							lLinkEnd = lParanEnd ;
						}
						if ( lSmallerThan < lLinkEnd && lSmallerThan != -1 )
						{
							lLinkEnd = lSmallerThan ;
						}
						if ( lLinkEnd == lLine.Length - 1 )
						{
						lLinkEnd = aExtension.Length + lMatchIndex ;
						}
					}

					else
					{
						// handle this for the images
						lLinkEnd = aExtension.Length + lMatchIndex ;
					}

					
					// Text strictly between the start delimiter and the end; when makeValidLink
					// rejects it, the list still exists, so a caller can get back an empty list
					// rather than null.
					string lLinkText = lLine.Substring( lSingle + 1, lLinkEnd - lSingle - 1 ) ;
					
					if ( lLinkList == null )
					{
						lLinkList = new ArrayList() ;
					}
					
					string lNewLink = this.makeValidLink( lLinkText ) ;

					if ( lNewLink != null )
					{
						lLinkList.Add( lNewLink ) ;
					}
					k = lMatchIndex + aExtension.Length - 1 ;
				}
			}
		}
		return lLinkList ;
	}


	bool isDomainInLink(string aLink)
	{
		int lIndex = aLink.IndexOf(sFWDSLASHStr);

		if (lIndex != -1)
		{
			String lHost = aLink.Substring(0,lIndex);
			
			if (lHost.IndexOf(sDOTDOTStr) != -1 )
			{
				return false;
			}
			if (lHost.IndexOf(sSINGLEDOTStr) != -1 )
			{
				for (int i = 0 ; i < mWebpageExtensionList.Count ; ++i )
				{
					string lExtension =  (string) mWebpageExtensionList[i] ;
					
					if ( lHost.EndsWith(lExtension) )
					{
						return false;
					}
				}
				return true ;
			}
		}
		return false ;
	}

	#endregion
}
