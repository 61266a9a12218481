using System.IO;
using System.Text;
using System.Threading;

//A class that logs to file
internal class FileLogger{
    private static FileLogger mSThis = null;
    private Mutex mMutex;
    private StreamWriter mStreamWriter;
    private StringBuilder mErrorStringBuilder;

    public string getErrorString(){
        return mErrorStringBuilder.ToString();
    }
    
    /// <summary>
    /// The log file is opened for appending and created if it does not exist. The writer stays open
    /// for the life of the object.
    /// </summary>
    protected FileLogger(string aLogFilePath){
        mMutex = new Mutex();
        mStreamWriter = File.AppendText(aLogFilePath);
        mErrorStringBuilder = new StringBuilder();
    }
}
