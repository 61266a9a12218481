using System;
using System.Collections;

partial class HtmlParser2
{
	System.Collections.ArrayList mTags;

	/// <summary>
	/// parses the given content.
	/// </summary>
	/// <param name="aHtmlContent"></param>
	/// <param name="aJobStartAddress"></param>
	/// <param name="aSourceAddress"></param>
	public HtmlParser2( string aHtmlContent, string aJobStartAddress, string aSourceAddress ) 
	{
		// Only the content is parsed here, and the tags are built once at construction.
		parse( aHtmlContent );
	}

	/// <summary>
	/// This may be null, and every getter below treats null as "nothing found".
	/// </summary>
	public System.Collections.ArrayList getTags()
	{
		return mTags;
	}

	/// <summary>
	/// Returns all stings found in all tags that has aAttributeName specified
	/// </summary>
	/// <param name="aAttributeName"></param>
	/// <returns></returns>
	public System.Collections.ArrayList getAllAttributesOfType( string aAttributeName )
	{
		// The hashtable is created only when the first value is found, so the method returns null
		// rather than an empty list.
		System.Collections.Hashtable arrFoundValues = null;

		// Iterate tags
		System.Collections.ArrayList arrTags = getTags();
		
		if( arrTags == null )
			return null;

		// for each tag: check if it contains the attribute and if it is not yet on the list, add the attributes value.
		for( int i = 0; i < arrTags.Count; i++ )
		{
			// Every element of the tag list must be an HtmlTag, or this cast throws.
			HtmlTag tUrlTag = (HtmlTag)arrTags[ i ];
			
			// HtmlAttribute lowercases names when it parses them, so aAttributeName must be
			// lowercase to match.
			if( tUrlTag.containsAttribute( aAttributeName ) )
			{
				string sUrl = tUrlTag.getAttributeValue( aAttributeName );
					
				if( sUrl != null )
				{
					// Add link if not added. used hash table since it wont let 
					//double values being added unlike an arraylist.
					if( arrFoundValues == null )
						arrFoundValues = new Hashtable();

					if( arrFoundValues != null && ( ! ( arrFoundValues.Contains( sUrl ) ) ) )
						arrFoundValues.Add( sUrl, null );
				}
			}
		}

		// The keys come back in hashtable order, not document order. Each value appears once.
		if( arrFoundValues != null )
			//build a parameter array and return it.
			return new ArrayList( arrFoundValues.Keys );
		
		return null;
	}

	/// <summary>
	/// Returns all stings found in all tags named aTagName that has aAttributeName specified
	/// </summary>
	/// <param name="aTagName"></param>
	/// <param name="aAttributeName"></param>
	/// <returns></returns>
	public System.Collections.ArrayList getAllAttributesOfType( string aTagName, string aAttributeName )
	{
		System.Collections.Hashtable arrFoundValues = null;

		// Iterate tags
		System.Collections.ArrayList arrTags = getTags();
		
		if( arrTags == null )
			return null;

		// for each tag.
		for( int i = 0; i < arrTags.Count; i++ )
		{
			HtmlTag tUrlTag = (HtmlTag)arrTags[ i ];
			

			// check if it has the tag name and if the value is not yet on the list, add the attributes value.
			if( tUrlTag.getName().Equals( aTagName ) )
			{
				string sUrl = tUrlTag.getAttributeValue( aAttributeName );
				if( sUrl != null )
				{
					// Add link if not in list
					if( arrFoundValues == null )
						arrFoundValues = new Hashtable();

					if( arrFoundValues != null && ( ! ( arrFoundValues.Contains( sUrl ) ) ) )
						arrFoundValues.Add( sUrl, null );
				}
			}
		}//for

		if( arrFoundValues != null )
			//build a parameter array and return it.
			return new ArrayList( arrFoundValues.Keys );
		
		return null;
	}

	/// <summary>
	/// One HtmlTag for each tag written between &lt; and &gt;.
	/// </summary>
	private void parse( string aHtmlContent )
	{
		mTags = new ArrayList();
		int lStart = aHtmlContent.IndexOf( '<' );
		while( lStart != -1 )
		{
			int lEnd = aHtmlContent.IndexOf( '>', lStart + 1 );
			if( lEnd == -1 )
				break;
			string lTag = aHtmlContent.Substring( lStart + 1, lEnd - lStart - 1 ).Trim();
			if( lTag.Length > 0 )
				mTags.Add( new HtmlTag( lTag ) );
			lStart = aHtmlContent.IndexOf( '<', lEnd + 1 );
		}
	}

	/// <summary>
	/// The strings are merged into the same hashtable that was passed in. If either argument is
	/// null, this returns null and changes nothing.
	/// </summary>
	private Hashtable mergeArrayIntoHash( System.Collections.Hashtable aDestinationHash, 
		System.Collections.ArrayList aSourceList )
	{
		if( aSourceList != null && aDestinationHash != null )
		{
			for( int i2 = 0; i2 < aSourceList.Count; i2++ )
			{
				// Every list element must be a string, or this cast throws.
				string substring = (string)aSourceList[ i2 ];
				if( aDestinationHash.Contains( substring ) == false )
					aDestinationHash.Add( substring, null );
			}
			return aDestinationHash;
		}

		return null;
	}
}
