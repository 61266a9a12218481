using System;

/// <summary>
/// works much like a static link library
/// </summary>
partial class LinkFactory
{		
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
				// This is a plain, case-sensitive prefix test on the link string.
				if( aLink.StartsWith( strBaseAddress ) == true )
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
