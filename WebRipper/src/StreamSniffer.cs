using System.IO;

/// <summary>
/// File formatting declarations
/// </summary>
class StreamSniffer
{
      /// <summary>
      /// Swaps 0x0011223344556677 to 0x7766554433221100 
      /// </summary>
      public static ulong swapEndian( ulong x )
	    {
	       // Each mask isolates one byte and shifts it to the mirrored position, for example
	       // 0x00112233445566FF gives 0xFF66554433221100.
	       return (((x & 0x00000000000000FF) << 56) | 
		       ((x & 0x000000000000FF00) <<  40) |
		       ((x & 0x0000000000FF0000) <<  24)|
		       ((x & 0x00000000FF000000) <<  8)|
		       ((x & 0x000000FF00000000) >>  8)|
		       ((x & 0x0000FF0000000000) >>  24)|
		       ((x & 0x00FF000000000000) >>  40)|
		       ((x & 0xFF00000000000000) >>  56));
	    }
	    /// <summary>
	    /// Swaps 0x00112233 to 0x33221100 
	    /// </summary>
	    public static uint swapEndian( uint x )
	    {
		    return (((x & 0x000000FF) << 24) | 
			    ((x & 0x0000FF00) <<  8) |
			    ((x & 0x00FF0000) >>  8) | 
			    ((x & 0xFF000000) >> 24));
	    }
	    /// <summary>
	    /// Swaps 0x0011 to 0x1100
	    /// </summary>
	    public static ushort swapEndian( ushort S )
	    {
	        // S << 8 is widened to int, and the cast drops the bits above 16. For example, 0x0011
	        // gives 0x1100.
	        return (ushort)(((S << 8) | (S >> 8)));
	    }
	    /// <summary>
	    /// Reads a little endian int from the array at the given offset.
	    /// </summary>
	    public static int getIntLittleEndian( byte[] a, int offs )
		{
			// The byte at offs is least significant, so bytes 01 00 00 00 give 1. offs + 3 must
			// lie inside the array. A top byte of 0x80 or more gives a negative result.
			return
				(a[offs + 3] << 24) |
				(a[offs + 2] << 16) |
				(a[offs + 1] <<  8) |
				(a[offs + 0] <<  0);
		}
}
