using System;
using System.Collections;
using System.IO;
using System.Security.Cryptography;
using System.Text;
using System.Windows.Forms;


// A utility class
// Contains encoding and folder functions
internal class Utility{

    /// <summary>
    /// The decoded bytes are read as UTF-16 little-endian, matching encodeBase64 below. A string
    /// encoded any other way decodes to the wrong text. Invalid Base64 throws FormatException.
    /// </summary>
    public static string decodeBase64(string encodedString){
        Encoding encoding = new UnicodeEncoding();
        return encoding.GetString(Convert.FromBase64String(encodedString));
    }
    
    public static string encodeBase64(string aString){
        Encoding encoding = new UnicodeEncoding();
        byte [] data =  encoding.GetBytes(aString);
        return Convert.ToBase64String(data);
    }
    
    /// <summary>
    /// The extension in the form the filter file uses, such as ".jpg"; null when there is none.
    /// </summary>
    public static string getFileExtension(string aPath){
        string extension = Path.GetExtension(aPath);
        if (extension == null || extension.Length == 0){
            return null;
        }
        return extension.ToLower();
    }

    /// <summary>
    /// Shows the program's browser window on the address; with no address it does nothing.
    /// </summary>
    public static void openWebPage(string aAddress){
        if (aAddress == null){
            return;
        }
        WebRipper.webbrowserwindow browser = new WebRipper.webbrowserwindow();
        browser.Show();
        browser.navigateTo(aAddress);
    }

    /// <summary>
    /// Children are handled first so that a parent left empty by their removal is deleted in the
    /// same pass. The root folder is deleted too if it ends up empty.
    /// </summary>
    public static void recursivelyDeleteEmptyFolders(string aFolderName){
        try{
            DirectoryInfo currentDirectoryInfo = new DirectoryInfo(aFolderName);
            if (currentDirectoryInfo.Exists){
                DirectoryInfo[] childDirectories = currentDirectoryInfo.GetDirectories();
                int i;
                for (i = 0; i <= childDirectories.Length - 1; i++){
                    recursivelyDeleteEmptyFolders(childDirectories[i].FullName);
                }
            }
            // A fresh DirectoryInfo is built here, so the checks below see the folder after its
            // children were removed. If the folder is missing, GetFiles throws
            // DirectoryNotFoundException, which is an IOException and is swallowed.
            currentDirectoryInfo = new DirectoryInfo(aFolderName);
            if (currentDirectoryInfo.GetFiles().Length == 0 && currentDirectoryInfo.GetDirectories().Length == 0)
            {
                currentDirectoryInfo.Delete();
            }
        }catch(IOException){
            //do nothing.
        }
    }
        
    /// <summary>
    /// Appends to the caller's list depth-first. aExtension is a search pattern such as "*.jpg".
    /// Existing entries are kept and duplicates are not removed. Access errors are not caught and
    /// stop the walk.
    /// </summary>
    public static void sRecursivelyGetFiles(ref ArrayList aFileList, string aFolderName, string aExtension)
    {
        string[] files = System.IO.Directory.GetFiles(aFolderName, aExtension);
        int j;
        for (j = 0; j < files.Length; j++){
            aFileList.Add(files[j]);
        }
        
        string[] folders = System.IO.Directory.GetDirectories(aFolderName);
        int i;
        for (i = 0; i < folders.Length; i++){
            sRecursivelyGetFiles(ref aFileList, folders[i], aExtension);
        }
        
    }
    
    
}
