/// <summary>
/// A keyword that a link must hold (inclusive) or must not hold (exclusive), looked for in the
/// whole link, its path or its file name.
/// </summary>
internal class KeywordFilter
{
	public enum Fragment
	{
		NoFragment,
		Path,
		File
	}

	private string mKeyword;
	private bool mInclusive;
	private Fragment mFragment;

	public KeywordFilter( string aKeyword, bool aInclusive, Fragment aFragment )
	{
		mKeyword = aKeyword;
		mInclusive = aInclusive;
		mFragment = aFragment;
	}

	public string getKeyword() { return mKeyword; }
	public bool isInclusive() { return mInclusive; }
	public Fragment getFragment() { return mFragment; }
}
