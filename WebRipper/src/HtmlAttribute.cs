/*
 * Splits one attribute token such as href="/a.html" on '=' into a lowercased name and a value with
 * one pair of matching quotes removed. The constructor parses at once, and callers must check
 * isParsedSuccessfully, since a failed parse leaves name and value null.
 */
using System;

/// <summary>
/// An attribute of a html tag, parsed from a string like attributename=value
/// </summary>
partial class HtmlAttribute
{
	string mAttributeName;
	string mAttributeValue;
	static string mDelimiterString;
	static char[] mDelimiters;
	bool mParsedSuccessfully = false;

	static HtmlAttribute()
	{
		mDelimiterString = "=";
		mDelimiters = mDelimiterString.ToCharArray();
	}

	/// <summary>
	/// Example String: href="/a.html"
	/// </summary>
	public HtmlAttribute( string aAttributeString )
	{
		parse( aAttributeString );
	}

	public string getName()
	{
		return mAttributeName;
	}
	
	public string getValue() 
	{ 
		return mAttributeValue; 
	}
	
	public bool isParsedSuccessfully() 
	{ 
		return mParsedSuccessfully; 
	}

	private bool parse( string aAttributeString )
	{
		string[] tokenizer = aAttributeString.Split( mDelimiters );
		// Exactly two pieces are required: a bare name like checked gives one, and a value holding
		// '=', such as x.php?a=1, gives three, so both are left unparsed.
		if( tokenizer.Length == 2 )
		{
			mAttributeName = tokenizer[ 0 ].ToLower();
			mAttributeValue = removeValueWrapper( tokenizer[ 1 ] );
			if( mAttributeName != null && mAttributeValue != null )
				mParsedSuccessfully = true;
		}
		return mParsedSuccessfully;	
	}

	/// <summary>
	/// Takes off one pair of surrounding double or single quotes.
	/// </summary>
	private string removeValueWrapper( string aValue )
	{
		// The length test keeps a lone quote, which starts and ends with itself, from being cut to
		// a negative length; 'x' becomes x, while "x' keeps both quotes.
		if( aValue.Length >= 2 && ( ( aValue.StartsWith( "\"" ) && aValue.EndsWith( "\"" ) )
			|| ( aValue.StartsWith( "'" ) && aValue.EndsWith( "'" ) ) ) )
			return removeEndCharacters( 1, removeStartCharacters( 1, aValue ) );
		return aValue;
	}

	private string removeEndCharacters( int aCount, string aString )
	{
		return aString.Substring( 0, aString.Length - aCount );
	}

	private string removeStartCharacters( int aCount, string aString )
	{
		return aString.Substring( aCount, aString.Length - aCount );
	}

}
