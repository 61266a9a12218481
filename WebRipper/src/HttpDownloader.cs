using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.Net;
using System.Threading;
using System.Windows.Forms;
using System.IO;

//This class downloads from remote servers into a file in a sandbox folder.
internal partial class HttpDownloader : ListViewItem {

    private Size mMinimumImageSizeRestriction;
    private Size mMaximumImageSizeRestriction;
    private CookieContainer mCookies;
    private DateTime mStartTimeStamp;
    private WebClient mWebClient;
    private HttpWebRequest mMyRequest;
    private HttpWebResponse mMyResponse;
    private string mURL;
    private string mReferer;
    private string mDestinationPath;
    private string mTempDestinationPath;
    private long mSizeInBytes;
    private long mBytesRead;
    private bool mIsHeaderRead;
    private Thread mMyThread;
    private bool mIsFinished;
    private bool mSkipped;
    private string mText;
    private bool mWriteToFile;
    private Stream mInStream;
    private MemoryStream mMemoryStream;
    private FileStream mFileStream;
    private bool mSuccess;
    private bool mIsPaused;
    private DateTime mLastReadTime;
    private string mWantedMIMEType;
    private string mMimeType;
    private int mMinSize;
    private int mMaxSize;
    private int mTimeOutLimit;
    private bool mIsImage;
    private bool mIsWebpage;
    private string mPublicStatus;
    private bool mCancel;
    private int mRetries;
    private EventHandler mFinishedEventHandler;
    private EventHandler mTimeoutEventHandler;

    /// <summary>
    /// Finish handlers of all downloaders run one at a time, so the scanner's and the jobs' counts
    /// and lists are changed by one thread at a time.
    /// </summary>
    private static object sFinishLock = new object();

    /// <summary>
    /// A download of aURL, into aDestinationPath (null for a page read as text), skipped outside
    /// aMinSize and aMaxSize KB (-1 for none), that times out after aTimeOut idle seconds.
    /// </summary>
    public HttpDownloader(string aURL, string aDestinationPath, int aMinSize, int aMaxSize, int aTimeOut){
        mURL = aURL;
        mDestinationPath = aDestinationPath;
        mMinSize = aMinSize;
        mMaxSize = aMaxSize;
        mTimeOutLimit = aTimeOut;
        mMinimumImageSizeRestriction = new Size(1, 1);
        mMaximumImageSizeRestriction = new Size(1, 1);
        mStartTimeStamp = DateTime.Now;
        mLastReadTime = DateTime.UtcNow;
        setStatus(DownloaderStatus.STARTED);
        updateListViewItem();
    }

//------

#region "Public methods"
    /// <summary>
    /// The row of the Downloads tab: status, address and percent read.
    /// </summary>
    public void updateListViewItem(){
        Text = mPublicStatus;
        while (SubItems.Count < 3){
            SubItems.Add("");
        }
        SubItems[1].Text = mURL;
        SubItems[2].Text = getPercentRead() + "%";
    }

    public void pause(){
        if (mMyThread != null && mMyThread.IsAlive){
            mIsPaused = true;
            mMyThread.Suspend();
        }
    }

    /// <summary>
    /// Closes the response and the streams.
    /// </summary>
    public void dispose(){
        if (mInStream != null) mInStream.Close();
        if (mFileStream != null) mFileStream.Close();
        if (mMemoryStream != null) mMemoryStream.Close();
        if (mMyResponse != null) mMyResponse.Close();
        mInStream = null;
        mFileStream = null;
        mMemoryStream = null;
        mMyResponse = null;
    }

    public void setMinimumImageRestrictions(Size aSize){
        mMinimumImageSizeRestriction = aSize;
    }

    public void setMaximumImageRestrictions(Size aSize){
        mMaximumImageSizeRestriction = aSize;
    }
    
    public void setCookieContainer(CookieContainer aCookies){
        mCookies = aCookies;
    }
    
    /// <summary>
    /// Only the first download call starts a thread. A later call can still flip mWriteToFile while
    /// that worker is already running.
    /// </summary>
    public void downloadAsText(){
        mWriteToFile = false;
        if (mMyThread == null){
            mMyThread = new Thread(worker);
            mMyThread.Start();
        }
    }
    
    public void downloadToFile(){
        mWriteToFile = true;
        if (mMyThread == null){
            mMyThread = new Thread(worker);
            mMyThread.Start();
        }
    }
    
    public string getText(){
        return mText;
    }
    
    /// <summary>
    /// Takes the length from the response once there is one. ContentLength is -1 when the server
    /// sends no length, so the result becomes 0. Integer division means 1500 bytes gives 1 KB.
    /// </summary>
    public long getSizeInKBytes(){
        if (mMyResponse != null){
            mSizeInBytes = mMyResponse.ContentLength;
        }
        return mSizeInBytes / 1024;
    }
    
    public long getDownloadedKBytes(){
        return mBytesRead / 1024;
    }
    
    /// <summary>
    /// Uses whole kilobytes over elapsed seconds, for example 3 KB after 2 s gives 1.5. Local time
    /// is used here, while getIdleTimeSeconds uses UTC.
    /// </summary>
    public float getKBSec(){
        double seconds = DateTime.Now.Subtract(mStartTimeStamp).TotalSeconds;
        if(seconds > 0)
        {
            return (float)(this.getDownloadedKBytes() / seconds);
        }
        return 0;
    }
    
    public bool isWebPage()
    {
        return mIsWebpage;
    }
    
    public bool isHeaderRead(){
        return mIsHeaderRead;
    }

    /// <summary>
    /// mBytesRead * 100 uses long arithmetic, so large files do not overflow. 512 of 2048 bytes
    /// gives 25. An unknown size gives 0.
    /// </summary>
    public int getPercentRead()    {
        if (mSizeInBytes > 0){
            return (int) ((mBytesRead * 100) / mSizeInBytes);
        }else{
            return 0;
        }
    }
    
    public bool isFinished(){
        return mIsFinished;
    }

    public bool isSuccessfull(){
        return mSuccess;
    }

    public void resume(){
        if (!(mMyThread == null)){
            // Thread.Resume is obsolete and throws if the thread is not suspended.
            mMyThread.Resume();
        }
    }
    
    public void cancel(){
        mCancel = true;
        HttpWebRequest request = mMyRequest;
        if (request != null){
            request.Abort();
        }
    }
    
    /// <summary>
    /// Always reports false, whatever mIsPaused holds.
    /// </summary>
    public bool isPaused(){
        return false;
    }

    public int getIdleTimeSeconds(){
        return (int)DateTime.UtcNow.Subtract(mLastReadTime).TotalSeconds;
    }

    public string getURL(){
        return mURL;
    }
    
    public string getDestinationPath(){
        return mDestinationPath;
    }
    
    /// <summary>
    /// -1 turns off the limit. The size is compared in whole KB, so with a limit of 100 a file of
    /// 100.9 KB still passes.
    /// </summary>
    public bool isAboveMaxSize(){
        if (mMaxSize == -1){
            //if no min max
            return false;
        }
        if (this.getSizeInKBytes() > mMaxSize){
            return true;
        }else{
            return false;
        }
    }
    
    public bool isUnderMinSize(){
        if (mMinSize == -1){
            //if no min min
            return false;
        }        
        if (this.getSizeInKBytes() < mMinSize){
            return true;
        }else{
            return false;
        }
    }
    
    public bool isSkipped(){
        return mSkipped;
    }

    public void setTimeOutLimit(int aSeconds){
        mTimeOutLimit = aSeconds;
    }
    
    public int getTimeOutLimit(){
        return mTimeOutLimit;
    }
    
    
     public void setReferer(string aReferer){
        mReferer = aReferer;
     }
    
     public string getReferer(){
        return mReferer;
     }   

     public string getMimeType(){
        return mMimeType;
     }

    public void addOnDownloadFinished(EventHandler handler){
        // Delegate.Combine and Remove return new delegates. Nothing here is locked, so adding and
        // removing from different threads can lose an update.
        mFinishedEventHandler = (EventHandler) System.Delegate.Combine(mFinishedEventHandler, handler);
    }
    
    
    public void removeOnDownloadFinished(EventHandler handler){
        mFinishedEventHandler = (EventHandler) System.Delegate.Remove(mFinishedEventHandler, handler);
    }
    
    
    public void addOnDownloadTimeout(EventHandler handler){
        mTimeoutEventHandler = (EventHandler) System.Delegate.Combine(mTimeoutEventHandler, handler);
    }
    
    
    public void removeOnDownloadTimeout(EventHandler handler){ 
        mTimeoutEventHandler = (EventHandler) System.Delegate.Remove(mTimeoutEventHandler, handler);
    }
    
#endregion

    private bool isUnderMaxImageDimensions(Size aSize){
        // A zero width or height in the maximum means that side has no upper limit.
        if (((aSize.Width > mMaximumImageSizeRestriction.Width) && (mMaximumImageSizeRestriction.Width != 0))
            || ((aSize.Height > mMaximumImageSizeRestriction.Height) && (mMaximumImageSizeRestriction.Height != 0))){
            return false;
        }else{
            return true;
        }
    }

    private bool isOverMinImageDimensions(Size aSize){
        // The minimum has no zero escape. Both sides must reach it, so a minimum of 1x1 accepts
        // any non-empty image.
        if ((aSize.Width >= mMinimumImageSizeRestriction.Width)
            && (aSize.Height >= mMinimumImageSizeRestriction.Height)) {
            return true;
        }else{
            return false;
        }
    }
    
    private bool isImageDimensionsSet(){
        // Treats all four sides equal to 1 as "no dimension limits". Any other value, including
        // all zeros, counts as set.
        if (mMinimumImageSizeRestriction.Height == 1
            && mMinimumImageSizeRestriction.Width == 1
            && mMaximumImageSizeRestriction.Height == 1
            && mMaximumImageSizeRestriction.Width == 1)
        {
            return false;
        }else{
            return true;
        }
    }


    /// <summary>
    /// Downloads mURL, trying again as often as the settings say, then raises the finished event.
    /// </summary>
    private void worker(){
        int attempt = 0;
        while (!mCancel && !mSuccess && !mSkipped){
            try{
                download();
            }catch(Exception e){
                dispose();
                bool timedOut = !mCancel && getIdleTimeSeconds() >= mTimeOutLimit;
                if (timedOut && mTimeoutEventHandler != null){
                    mTimeoutEventHandler(this, null);
                }
                if (mCancel || attempt >= ConfigurationManager.get().getDownloadRetries()){
                    setStatus(DownloaderStatus.FAILED);
                    if (!mCancel || timedOut){
                        FileLogger.get().logError("Download of " + mURL + " failed: " + e.Message);
                    }
                    break;
                }
                attempt = attempt + 1;
            }
        }
        dispose();
        deleteTempFile();
        mIsFinished = true;
        lock (sFinishLock){
            if (mFinishedEventHandler != null){
                mFinishedEventHandler(this, null);
            }
        }
    }

    private void download(){
        ConfigurationManager settings = ConfigurationManager.get();
        mBytesRead = 0;
        mLastReadTime = DateTime.UtcNow;
        mMyRequest = (HttpWebRequest) WebRequest.Create(mURL);
        mMyRequest.UserAgent = settings.getUserAgent();
        mMyRequest.Timeout = mTimeOutLimit * 1000;
        mMyRequest.ReadWriteTimeout = mTimeOutLimit * 1000;
        if (settings.getConnectionProxyObject() != null){
            mMyRequest.Proxy = settings.getConnectionProxyObject();
        }
        mMyRequest.CookieContainer = mCookies;
        mMyRequest.Referer = mReferer;
        if (mCancel){
            return;
        }
        setStatus(DownloaderStatus.REQUESTING_HEADER);
        mMyResponse = (HttpWebResponse) mMyRequest.GetResponse();
        mMimeType = mMyResponse.ContentType.ToLower();
        mSizeInBytes = mMyResponse.ContentLength;
        mIsWebpage = mMimeType.StartsWith("text/html");
        mIsImage = mMimeType.StartsWith("image/");
        mIsHeaderRead = true;
        setStatus(DownloaderStatus.HEADER_READ);
        if (isUnderMinSize() || isAboveMaxSize()){
            skip();
            return;
        }

        mInStream = mMyResponse.GetResponseStream();
        Stream outStream;
        if (mWriteToFile){
            mTempDestinationPath = mDestinationPath + ".part";
            Directory.CreateDirectory(Path.GetDirectoryName(mDestinationPath));
            mFileStream = new FileStream(mTempDestinationPath, FileMode.Create);
            outStream = mFileStream;
        }else{
            mMemoryStream = new MemoryStream();
            outStream = mMemoryStream;
        }
        setStatus(DownloaderStatus.DOWNLOADING_STREAM);
        byte[] buffer = new byte[settings.getDownloadBufferSize()];
        int read = mInStream.Read(buffer, 0, buffer.Length);
        while (read > 0 && !mCancel){
            outStream.Write(buffer, 0, read);
            mBytesRead = mBytesRead + read;
            mLastReadTime = DateTime.UtcNow;
            read = mInStream.Read(buffer, 0, buffer.Length);
        }
        if (mCancel){
            return;
        }
        if (!mWriteToFile){
            mText = System.Text.Encoding.UTF8.GetString(mMemoryStream.ToArray());
            mSuccess = true;
            return;
        }
        mFileStream.Close();
        if (mIsImage && isImageDimensionsSet()){
            setStatus(DownloaderStatus.SNIFFING_DIMENSIONS);
            Size size;
            using (Image image = Image.FromFile(mTempDestinationPath)){
                size = image.Size;
            }
            if (!isOverMinImageDimensions(size) || !isUnderMaxImageDimensions(size)){
                skip();
                return;
            }
        }
        if (File.Exists(mDestinationPath)){
            File.Delete(mDestinationPath);
        }
        File.Move(mTempDestinationPath, mDestinationPath);
        mSuccess = true;
    }

    /// <summary>
    /// The worker then ends, closing the streams and deleting the temporary file.
    /// </summary>
    private void skip(){
        mSkipped = true;
        setStatus(DownloaderStatus.SKIPPED);
    }

    private void deleteTempFile(){
        if (mTempDestinationPath != null && File.Exists(mTempDestinationPath)){
            File.Delete(mTempDestinationPath);
        }
    }

    //set the public status text and color
    private void setStatus(int aStatus)    {
        // Web pages keep their earlier status and colour. Codes not listed leave both unchanged.
        if (!mIsWebpage) {
            switch (aStatus)
            {
                case DownloaderStatus.STARTED:
                    mPublicStatus = sSTATUS_INITIALIZING;
                    ForeColor = Color.Green;
                    break;
                case DownloaderStatus.REQUESTING_HEADER:
                    mPublicStatus = sSTATUS_REQUESTING_HEADER;
                    ForeColor = Color.DarkGreen;
                    break;
                case DownloaderStatus.HEADER_READ:
                    mPublicStatus = sSTATUS_HEADER_READ;
                    ForeColor = Color.Green;
                    break;
                case DownloaderStatus.DOWNLOADING_STREAM:
                    mPublicStatus = sSTATUS_READING_STREAM;
                    ForeColor = Color.DarkGreen;
                    break;
                case DownloaderStatus.SNIFFING_DIMENSIONS:
                    mPublicStatus = sSTATUS_SNIFFING_DIMENSIONS;
                    ForeColor = Color.DarkGreen;
                    break;
                case DownloaderStatus.SKIPPED:
                    mPublicStatus = sSTATUS_SKIPPING;
                    ForeColor = Color.Orange;
                    break;
                case DownloaderStatus.FAILED:
                    mPublicStatus = sSTATUS_FAILED;
                    ForeColor = Color.Red;
                    break;
                default:
                    break;
            }
        }    
    }
    
    // status descriptions
    private static string sSTATUS_INITIALIZING = "Waiting";
    private static string sSTATUS_REQUESTING_HEADER = "Requesting Header";
    private static string sSTATUS_HEADER_READ = "Header Read";
    private static string sSTATUS_READING_STREAM = "Downloading";
    private static string sSTATUS_SNIFFING_DIMENSIONS = "Sniffing Dimensions";
    private static string sSTATUS_SKIPPING = "Skipped";
    private static string sSTATUS_FAILED = "Failed";
    
}
