
/// <summary>
/// One content filter. Its type is compared against EnumFilterType values, and its extensions feed
/// the lists that FilterManager builds.
/// </summary>
public class ScanFilter{
    private string mFilterName;
    private string[] mExtensions;
    private int mFilterType;
    private bool mIsSelected;
    private string mMIMEType;
    private string mCategory;

    public ScanFilter(string aFilterName, string[] aExtensions, int aFilterType, bool aIsSelected, string aMIMEType, string aCategory){
        mFilterName = aFilterName;
        mExtensions = aExtensions;
        mFilterType = aFilterType;
        mIsSelected = aIsSelected;
        mMIMEType = aMIMEType;
        mCategory = aCategory;
    }
    
    /// <summary>
    /// Returns the stored array itself, so changes made by the caller change the filter.
    /// </summary>
    public string[] getValidExtensions(){
        return mExtensions;
    }

    public int getFilterType(){
        return mFilterType;
    }

    public string getFilterName(){
        return mFilterName;
    }

    public bool isSelected(){
        return mIsSelected;
    }

    public void setSelected(bool aSelected){
        mIsSelected = aSelected;
    }

    public string getMIMEType(){
        return mMIMEType;
    }
    
    public string getCategory(){
        return mCategory;
    }
}
