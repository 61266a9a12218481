/// <summary>
/// The steps of a download, which HttpDownloader.setStatus shows.
/// </summary>
internal class DownloaderStatus{
    public const int STARTED = 0;
    public const int REQUESTING_HEADER = 1;
    public const int HEADER_READ = 2;
    public const int DOWNLOADING_STREAM = 3;
    public const int SNIFFING_DIMENSIONS = 4;
    public const int SKIPPED = 5;
    public const int FAILED = 6;
}
