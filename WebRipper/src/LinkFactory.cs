using System;

/// <summary>
/// works much like a static link library
/// </summary>
partial class LinkFactory
{		
	/// <summary>
	/// The restrictions for pages and files, which HtmlParser's restriction switch uses too.
	/// </summary>
	public enum LinkRequirements
	{
		boundToHost = 0,
		boundToPath = 1,
		none = 2
	}

	/// <summary>
	/// The folder of a link: its authority and every path segment but a last one that names a file.
	/// </summary>
	public static string sStripFileNameFromLink( string aLink )
	{
		Uri lPageUri = new Uri( aLink ) ;
		string lDomain = lPageUri.GetLeftPart( UriPartial.Authority ) ;

		
		string[] lSegments = lPageUri.Segments ;
		int lNumSegments = lSegments.Length ;
		string lPath = lDomain;

		if ( ! lSegments[ lSegments.Length - 1 ].EndsWith( "/" ) )
		{
			--lNumSegments ;
		}

		for ( int i = 0 ; i < lNumSegments ; ++i )
		{
			lPath = lPath + lSegments[i] ;
		}
		return lPath ;
	}

	/// <summary>
	/// The absolute address of a link found on the page aSourceUrl, made as HtmlParser makes it;
	/// null for a link that gives no address.
	/// </summary>
	public static string sCreateValidLink( string aSourceUrl, string aLink )
	{
		return new HtmlParser( aSourceUrl ).makeValidLink( aLink );
	}

	/// <summary>
	/// Tests whether the link complies with the scan restriction.
	/// </summary>
	/// <param name="aRestriction"></param>
	/// <param name="aLink"></param>
	/// <param name="aJobStartAddress"></param>
	/// <returns></returns>
	public static bool sIsLinkComplyingWithScanRestriction( int aRestriction, string aLink, string aJobStartAddress )
	{
		// A missing link never complies, whatever the restriction.
		if( aLink == null )
			return false;

		switch( aRestriction )
		{
			case (int)LinkRequirements.boundToHost:
			{
				Uri uriBaseAddress = new Uri( aJobStartAddress );
				string strBaseAddress = uriBaseAddress.GetLeftPart( UriPartial.Authority );
				// The link's authority must be the start address's, whatever the case.
				if( aLink.StartsWith( strBaseAddress + "/", StringComparison.OrdinalIgnoreCase ) == true )
					return true;
				else
					return false;
			}
			case (int)LinkRequirements.boundToPath:
			{
				string dir = sStripFileNameFromLink( aJobStartAddress );					

				if( aLink.StartsWith( dir ) == true )
					return true;
				else
					return false;
			}
			// An unrecognised restriction lets every non-null link pass.
			default:
			{
				break;
			}
			
		}//switch
		
		return true;

	}

}//LinkFactory
