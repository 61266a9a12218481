using System;
using System.Collections;

partial class HtmlTag
{
	string mTagName;
	ArrayList mAttributes;

	/// <summary>
	/// 
	/// Example String: a href="/bin/Products1.html"
	/// 
	/// </summary>
	/// <param name="aTagString"></param>
	public HtmlTag( string aTagString )
	{
		parse( aTagString );
	}

	/// <summary>
	/// The name is the first token, lowercased; each further token, split on white space outside
	/// quotes, becomes an attribute when it parses successfully.
	/// </summary>
	private void parse( string aTagString )
	{
		mAttributes = new ArrayList();
		string lTag = aTagString.Trim();
		if( lTag.EndsWith( "/" ) )
			lTag = lTag.Substring( 0, lTag.Length - 1 );

		ArrayList lTokens = new ArrayList();
		int lStart = 0;
		char lQuote = (char)0;
		for( int i = 0; i <= lTag.Length; i++ )
		{
			char c = i < lTag.Length ? lTag[ i ] : ' ';
			if( lQuote != 0 )
			{
				if( c == lQuote )
					lQuote = (char)0;
			}
			else if( c == '"' || c == '\'' )
				lQuote = c;
			else if( Char.IsWhiteSpace( c ) )
			{
				if( i > lStart )
					lTokens.Add( lTag.Substring( lStart, i - lStart ) );
				lStart = i + 1;
			}
		}
		if( lQuote != 0 && lStart < lTag.Length )
			lTokens.Add( lTag.Substring( lStart ) );

		mTagName = lTokens.Count > 0 ? ((string)lTokens[ 0 ]).ToLower() : "";
		for( int i = 1; i < lTokens.Count; i++ )
		{
			HtmlAttribute lAttribute = new HtmlAttribute( (string)lTokens[ i ] );
			if( lAttribute.isParsedSuccessfully() )
				mAttributes.Add( lAttribute );
		}
	}

	public string getName()
	{
		return mTagName;
	}

	/// <summary>
	/// returns the attribute value for a specified attribute.
	/// </summary>
	/// <param name="aAttributeName"></param>
	/// <returns></returns>
	public string getAttributeValue( string aAttributeName )
	{
		// A tag with no attributes yields null, just like a missing attribute.
		if( mAttributes == null )
			return null;
		
		// The first attribute with that name wins, and later duplicates are ignored.
		for( int i = 0; i < mAttributes.Count; i++ )
		{
			HtmlAttribute lAttribute = (HtmlAttribute)mAttributes[ i ];
			// Name comparison is exact, so callers must pass lowercase names.
			if( lAttribute != null && lAttribute.getName().Equals( aAttributeName ) )
				return lAttribute.getValue();
		}
		return null;
	}

	/// <summary>
	/// returns true if the tag has an attribute with the specified name.
	/// </summary>
	/// <param name="aAttributeName"></param>
	/// <returns></returns>
	public bool containsAttribute( string aAttributeName )
	{	
		if( mAttributes == null )
			return false;

		for( int i = 0; i < mAttributes.Count; i++ )
		{			
			// This has the same exact match as getAttributeValue, but the entries are cast without
			// a null check.
			if( ((HtmlAttribute)mAttributes[ i ]).getName().Equals( aAttributeName ) )
				return true;
		}
		return false;
	}

	/// <summary>
	/// Zero is returned both for no attributes and for an empty list.
	/// </summary>
	public int attributeCount()
	{
		if( mAttributes != null )
			return mAttributes.Count;
		return 0;
	}

}//class
