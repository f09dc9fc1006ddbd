/*
 * Holds an entry's last-modification, last-access and creation times and converts them to and from
 * the raw bytes of a zip extra field. SetData parses a payload made of a reserved 4-byte word
 * followed by tagged sub-blocks, and GetData emits one fixed 32-byte payload. The three property
 * setters refuse any time that cannot be expressed as a file time. Both directions use local-time
 * file time conversions, so values read back have local kind.
 */
using System;
using System.IO;

namespace SharpZipLib.Zip
{
    /// <summary>
    /// Class representing  NTFS related information.
    /// </summary>
    /// <example> This sample shows how to read and write NTFS attributes for a single file.
    /// <code>
    /// using System;
    /// using System.IO;
    /// 
    /// using ICSharpCode.SharpZipLib.Zip;
    /// 
    /// class MainClass
    /// {
    ///		static string FromFileTime(long fileTime) {
    ///			DateTime dateTime = DateTime.FromFileTimeUtc(fileTime);
    ///			return dateTime.ToString("yyyy-MM-dd HH:mm:ss.fff");
    ///		}
    ///
    ///		public static void Main(string[] args)
    ///		{
    ///			NTTaggedData ntInfo = new NTTaggedData();
    ///			
    ///			string name = args[0];
    ///			Console.WriteLine("Processing {0}", name);
    ///			ZipEntry entry = new ZipEntry(name);
    ///			
    ///			// Get the NTFS data for this file and create tagged data from it.
    ///			FileInfo fileInfo = new FileInfo(name);
    ///			ntInfo.LastAccessTime = fileInfo.LastAccessTimeUtc;
    ///			ntInfo.LastModificationTime = fileInfo.LastWriteTimeUtc;
    ///			ntInfo.CreateTime = fileInfo.CreationTimeUtc;
    ///
    ///			entry.AddExtraData(ntInfo);
    ///			
    ///			// at this point the length, crc, csize, compression method and attributes are likely to be wrong.
    ///			
    ///			// But we can access that data and display it anyway.
    ///			foreach ( ZipExtraData data in entry ) {
    ///				if ( data.Tag == NTTaggedData.FixedTag ) {
    ///					ntInfo = new NTTaggedData();
    ///					ntInfo.SetData(data.Data, 0, data.Data.Length);
    ///
    /// 					Console.WriteLine("Tag: {0}", ntInfo.Tag);
    /// 					Console.WriteLine("\tModified( UTC ): {0}", FromFileTime(ntInfo.LastModificationTicks));
    /// 					Console.WriteLine("\tAccessed( UTC ): {0}", FromFileTime(ntInfo.LastAccessTicks));
    /// 					Console.WriteLine("\tCreated( UTC ): {0}", FromFileTime(ntInfo.CreateTicks));
    ///				}
    ///			}
    ///		}
    ///	}
    /// </code>
    /// </example>
    public class NTTaggedData : ITaggedData
    {

        /// <summary>
        /// Get the ID for this tagged data value.
        /// </summary>
        public short TagID{
            // Fixed header ID that identifies this extra field; SetData and GetData deal only with
            // the payload that follows the ID and its length.
            get { return 10; }
        }

        /// <summary>
        /// Set the data from the raw values provided.
        /// </summary>
        /// <param name="data">The raw data to extract values from.</param>
        /// <param name="index">The index to start extracting values from.</param>
        /// <param name="count">The number of bytes available.</param>
        public void SetData(byte[] data, int index, int count) {
            // The MemoryStream views only the count bytes from index, so Position starts at 0 and
            // Length equals count, and the loop below never reads past the payload. The payload is
            // read as 4 reserved bytes, then repeated little-endian (tag, size, body) triples.
            using ( MemoryStream ms = new MemoryStream(data, index, count, false) )
            using ( ZipHelperStream zhs = new ZipHelperStream(ms) ) {
                // Skip reserved
                zhs.ReadLEInt();
                
                // Start at the next location.
                while (zhs.Position < zhs.Length) {
                    // The following descriptions come from the http://www.pkware.com/appnote.txt
                    int ntfsTag = zhs.ReadLEShort();
                    // Size counts only the body bytes that follow the tag and size fields.
                    int size = zhs.ReadLEShort();
                    
                    // Be sure to skip any reserved portions. 
                    if ( ntfsTag == 0x0001 ) {
                        // The times block must hold three 8-byte file times; a shorter tag-1 block
                        // is ignored and leaves the previous times unchanged. Example: a 32-byte
                        // payload is 4 reserved + 2 tag + 2 size + 24 body.
                        if ( size >= 24 ) {
                            long lastModificationTicks = zhs.ReadLELong();
                            // FromFileTime converts to local time, matching the ToFileTime calls
                            // in GetData.
                            _lastModificationTime = DateTime.FromFileTime(lastModificationTicks);

                            long lastAccessTicks = zhs.ReadLELong();
                            _lastAccessTime = DateTime.FromFileTime(lastAccessTicks);                        
                            
                            long createTimeTicks = zhs.ReadLELong();
                            _createTime = DateTime.FromFileTime(createTimeTicks);
                        }
                        // Only the first tag-1 block is used; any sub-blocks after it are never
                        // read.
                        break;
                    } else {
                        // An unknown NTFS tag so simply skip it.
                        zhs.Seek(size, SeekOrigin.Current);
                    }
                }
            }
        }

        #region data
        /// <summary>
        /// Get the raw tag value.
        /// </summary>
        public byte[] GetData() {
            using ( MemoryStream ms = new MemoryStream() )
            using ( ZipHelperStream zhs = new ZipHelperStream(ms) ) {
                // Leaves ms to its own using block, so disposing the helper stream does not also
                // close it.
                zhs.IsStreamOwner = false;

                zhs.WriteLEInt(0);	// Reserved
                zhs.WriteLEShort(1);	// Tag 
                // The output is always 4 + 2 + 2 + 24 = 32 bytes, the same layout SetData accepts.
                zhs.WriteLEShort(24);  // Length = 3 longs
                // Times are written in modification, access, creation order, the order SetData
                // reads them back.
                zhs.WriteLELong(_lastModificationTime.ToFileTime());
                zhs.WriteLELong(_lastAccessTime.ToFileTime());
                zhs.WriteLELong(_createTime.ToFileTime());

                return ms.ToArray();
            }
        }            

        #endregion

        #region timevalue handling
        /// <summary>
        /// Test a <see cref="DateTime">valuie</see> to see if it is valid and can be represented here.
        /// </summary>
        /// <param name="value">The value to test.</param>
        public static bool IsValidValue(DateTime value)
        {
            // Validity is judged only by whether the UTC file-time conversion throws, as it does
            // for times earlier than the file-time epoch; any exception counts as invalid.
            bool result=true;
            try {
                value.ToFileTimeUtc();
            }
            catch {
                result=false;
            }
            return result;
        }
        #endregion
        #region Properties
        /// <summary>
        /// Gets or sets the last modification time in NTFS format.
        /// </summary>
        /// <exception cref="System.ArgumentOutOfRangeException">
        /// Value is not a valid value 
        /// </exception>
        /// <see cref="IsValidValue(System.DateTime)"/>
        public DateTime LastModificationTime
        {
            get { return _lastModificationTime; }
            set {
                // Invalid times are refused before assignment, so the stored value stays as it was
                // when ArgumentOutOfRangeException is thrown.
                if ( !IsValidValue(value) ) 
                {
                    throw new ArgumentOutOfRangeException("value");
                }
                _lastModificationTime = value;
            }
        }
        
        /// <summary>
        /// Get/set the create time in NTFS format
        /// </summary>
        /// <exception cref="System.ArgumentOutOfRangeException">
        /// Value is not a valid value 
        /// </exception>
        /// <see cref="IsValidValue(System.DateTime)"/>
        public DateTime CreateTime
        {
            get { return _createTime; }
            set {
                if ( !IsValidValue(value) ) 
                {
                    throw new ArgumentOutOfRangeException("value");
                }
                _createTime = value;
            }
        }
        
        /// <summary>
        /// Get/set the last access time in NTFS format
        /// </summary>
        /// <exception cref="System.ArgumentOutOfRangeException">
        /// Value is not a valid value 
        /// </exception>
        /// <see cref="IsValidValue(System.DateTime)"/>
        public DateTime LastAccessTime
        {
            get { return _lastAccessTime; } 
            set {
                if ( !IsValidValue(value) ) 
                {
                    throw new ArgumentOutOfRangeException("value");
                }
                _lastAccessTime = value;
            }
        }
        
        #endregion
        
        /// <summary>
        /// All three times start at file time zero converted to local time, which is what GetData
        /// writes for any time never set.
        /// </summary>
        DateTime _lastAccessTime = DateTime.FromFileTime(0);
        DateTime _lastModificationTime = DateTime.FromFileTime(0);
        DateTime _createTime = DateTime.FromFileTime(0);
    }
}
