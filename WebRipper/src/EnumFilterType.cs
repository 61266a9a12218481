/// <summary>
/// The types of filter; the filter file names them in its type attribute.
/// </summary>
public class EnumFilterType{
    public const int WEBPAGE = 0;
    public const int IMAGE = 1;
    public const int MOVIE = 2;
    public const int MUSIC = 3;
    public const int ARCHIVE = 4;
    public const int DOCUMENT = 5;
}
