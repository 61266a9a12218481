using System.IO;
using System.Text;
using System.Threading;

//A class that logs to file
internal class FileLogger{
    private static FileLogger mSThis = null;
    private Mutex mMutex;
    private StreamWriter mStreamWriter;
    private StringBuilder mErrorStringBuilder;

    /// <summary>
    /// The one logger, writing into WebRipper.log in the settings folder.
    /// </summary>
    public static FileLogger get(){
        if (mSThis == null){
            mSThis = new FileLogger(Path.Combine(ConfigurationManager.get().getSettingsFolder(), "WebRipper.log"));
        }
        return mSThis;
    }

    /// <summary>
    /// Writes a line with the time into the file and into the error string.
    /// </summary>
    public void logError(string aError){
        mMutex.WaitOne();
        try{
            string line = System.DateTime.Now.ToString() + " " + aError;
            mStreamWriter.WriteLine(line);
            mStreamWriter.Flush();
            mErrorStringBuilder.Append(line + System.Environment.NewLine);
        }finally{
            mMutex.ReleaseMutex();
        }
    }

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
