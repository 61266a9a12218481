using System;
using System.Collections;
using System.Xml;

// A ScanFilterManager
public class FilterManager{
    
    private ArrayList mFilters;
    
    // a list of searchable categories of content. 
    // Filters that belong to this category will use xml to fetch their search URL
    private Hashtable mSearchableCategories;
    private Hashtable mMimetypeHash;
    private string mIgnoreAddress;
    private ArrayList mWebpageExtensionList;
    private ArrayList mItemExtensionList;
    private ArrayList mExcludeList;
    
    /// <summary>
    /// The filter file that ships beside the program; tests and tries may point it at a copy.
    /// </summary>
    public static string sFilterFile = System.IO.Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "filters.xml");

    /// <summary>
    /// Loads the filters and, for each searchable category, its search engine element from the
    /// filter file.
    /// </summary>
    public FilterManager(){
        mFilters = new ArrayList();
        mSearchableCategories = new Hashtable();
        mMimetypeHash = new Hashtable();
        // No link starts with a space, so by default no picture link is ignored.
        mIgnoreAddress = " ";
        XmlDocument document = new XmlDocument();
        document.Load(sFilterFile);
        foreach (XmlElement element in document.DocumentElement.GetElementsByTagName("filter")){
            int type = (int)typeof(EnumFilterType).GetField(element.GetAttribute("type")).GetValue(null);
            ScanFilter filter = new ScanFilter(element.GetAttribute("name"),
                element.GetAttribute("extensions").Split(new char[]{' '}, StringSplitOptions.RemoveEmptyEntries),
                type, element.GetAttribute("selected") == "true", element.GetAttribute("mime"), element.GetAttribute("category"));
            mFilters.Add(filter);
            mMimetypeHash[filter.getMIMEType()] = filter;
        }
        foreach (XmlElement element in document.DocumentElement.GetElementsByTagName("searchengine")){
            mSearchableCategories[element.GetAttribute("category")] = element;
        }
    }

    public ArrayList getFilters(){
        return mFilters;
    }

    
    /// <summary>
    /// Returns null for categories that have no search engine entry. A null category throws from
    /// Hashtable.ContainsKey.
    /// </summary>
    public XmlElement getSearchEngine(string aCategory){
        if (mSearchableCategories.ContainsKey(aCategory)){
            return (XmlElement)mSearchableCategories[aCategory];
        }else{
            return null;
        }
    }
    
    public void unselectAllFilters(){
        int i;
        for (i = 0; i < mFilters.Count; i++){
            ((ScanFilter) mFilters[i]).setSelected(false);
        }
    }
    
    
    /// <summary>
    /// Clears all selections first, so only filters of this category are selected afterwards. The
    /// match is an exact, case-sensitive comparison.
    /// </summary>
    public void selectAllFiltersOfCategory(string filterCategory){
        unselectAllFilters();
        int i;
        for (i = 0; i < mFilters.Count; i++){
            ScanFilter scanFilter = (ScanFilter) mFilters[i];
            if (scanFilter.getCategory().Equals(filterCategory)){
                scanFilter.setSelected(true);
            }
        }
    }
    
    
    public void setIgnoreAddress(string address){
        mIgnoreAddress = address;
    }
    
    public string getIgnoreAddress(){
        return mIgnoreAddress;
    }
    
    public int getSelectedFilterCount(){
        int selectedFilterCount = 0;
        int i;
        for (i = 0; i < mFilters.Count; i++){
            if (((ScanFilter) mFilters[i]).isSelected()){
                selectedFilterCount = selectedFilterCount + 1;
            }
        }
        return selectedFilterCount;
    }
    
    public bool isSelectedFilter(int aType){
        int i;
        for (i = 0; i < mFilters.Count; i++){
            ScanFilter scanFilter = (ScanFilter) mFilters[i];
            if (scanFilter.getFilterType() == aType && scanFilter.isSelected()){
                return true;
            }
        }
        return false;
    }
    
    /// <summary>
    /// The three lists are built together on first use and then cached; the item list, the only
    /// one that follows the selection, is built again on each call.
    /// </summary>
    public ArrayList getWebPageExtensionList(){
        if (mWebpageExtensionList == null){
            initLists();
        }
        return mWebpageExtensionList;
    }

    public ArrayList getItemExtensionList()    {
        initLists();
        return mItemExtensionList;
    }
    
    
    public ArrayList getExcludeList(){
        if (mExcludeList == null){
            initLists();
        }
        return mExcludeList;
    }
    
    private void initLists(){
        mWebpageExtensionList = new ArrayList();
        mExcludeList = new ArrayList();
        mItemExtensionList = new ArrayList();
        
        ScanFilter scanFilter;
        int j;
        int k;
        int l;
        int i;
        for (i = 0; i < mFilters.Count; i++){
            scanFilter = (ScanFilter) mFilters[i];
            string[] extensions;
            // Every non-webpage filter adds its extensions to the exclude list whether it is
            // selected or not. Selected filters also add them to the item list, so one extension
            // can appear in both.
            if (scanFilter.getFilterType() == EnumFilterType.WEBPAGE){
                extensions = scanFilter.getValidExtensions();
                for (l = 0; l < extensions.Length; l++){
                    mWebpageExtensionList.Add(extensions[l]);
                }
            }else{
                extensions = scanFilter.getValidExtensions();
                for (k = 0; k < extensions.Length; k++){
                    mExcludeList.Add(extensions[k]);
                }
            }
            
            if (scanFilter.isSelected()){
                extensions = scanFilter.getValidExtensions();
                for (j = 0; j < extensions.Length; j++){
                    mItemExtensionList.Add(extensions[j]);
                }
            }
        }
        mWebpageExtensionList.TrimToSize();
        mExcludeList.TrimToSize();
        mItemExtensionList.TrimToSize();
    }
}
