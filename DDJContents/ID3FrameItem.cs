/*
 * Holds one ID3 frame (its ID, raw payload bytes, text-encoding code and flag bytes) and converts
 * between the payload and text. The instance methods decode or slice `data` according to
 * `charCode`. The static helpers map encoding codes to and from `Encoding` objects and compare
 * byte arrays. They also classify a frame, either by its ID bytes (`FrameID`) or by its `subTag`
 * (`SubTag`), into a `TagValue`. `SubTag` also writes `serialCount` on the item it classifies, so
 * classification can change the item's state.
 */
using System;
using System.Data;
using System.Text;
using System.Windows.Forms;
using DDJUtility;
using System.Data.OleDb;

namespace DDJContents
{
    /// <summary>
    /// Item of ID3
    /// </summary>
    public class ID3FrameItem : IDisposable
    {
        public TagValue tagValue;

        public uint frameIndex;

        /// <summary>
        /// ID3V2 Frame Header Items are...
        ///   [ID -> 4 bytes (or 2bytes) char]
        ///   [Size -> 4 bytes]
        ///   [Flags -> 2 bytes]
        /// ID3 contain various data ex. Artist, Album, etc. these data are
        /// with [ID -> 4 bytes (or 2bytes) char]
        /// </summary>
        public byte[] frameID;

        /// <summary>
        /// ID3V2 Frame Header's char encoding
        /// </summary>
        public byte charCode;

        /// <summary>
        /// ID3V2.3 Frame Header's subTag
        /// </summary>
        public byte[] subTag;

        public byte[] data;

        public byte[] size;

        /// <summary>
        /// Each member of the ID3 encoding code set (0 to 3) picks a decoder in GetString and
        /// GetCharEncByCharCode.
        /// </summary>
        public byte[] orgSize;

        public byte statusFlag;

        public byte formatFlag;

        public byte encryption;

        public byte grouping;

        /// <summary>
        /// Written only by SubTag, when the sub-tag is a numbered mark; it holds the zero-based
        /// mark index.
        /// </summary>
        public int serialCount;

        public ID3FrameItem(TagValue tv, byte[] fid, string value)
        {
            this.frameID = fid;

            this.charCode = 0x0;

            // The text is encoded with Encoding.Default while charCode is 0, and GetString decodes
            // code 0 with Encoding.Default too, so the value reads back as given.
            this.data = Encoding.Default.GetBytes(value);

            this.encryption = 0x0;
            this.formatFlag = 0x0;
            this.statusFlag = 0x0;

            this.tagValue = tv;
        }

        public ID3FrameItem(TagValue tv, byte[] fid, byte[] value)
        {
            this.frameID = fid;

            this.charCode = 0x0;

            // The caller's array is stored by reference, not copied, so later changes to it show
            // through this item.
            this.data = value;

            this.encryption = 0x0;
            this.formatFlag = 0x0;
            this.statusFlag = 0x0;

            this.tagValue = tv;
        }

        public ID3FrameItem()
        {
            // frameID and data stay null here until a caller assigns them; GetBytes() then returns
            // null.
            this.tagValue = TagValue.TAG_NONE;
        }

        private void Destruct()
        {
        }

        public string GetString(int start)
        {
            // Code 0 and any code outside 0 to 3 take different paths: 0 uses Encoding.Default,
            // while unknown codes fall through to ISO-8859-1 below.
            switch (this.charCode)
            {
                case 0x0:
                    // Each branch decodes from start to the end of data, so a caller can pass a
                    // start offset to skip leading payload bytes.
                    return Encoding.Default.GetString(this.data, start, (this.data.Length - start));

                case 0x1:
                    return Encoding.Unicode.GetString(this.data, start, (this.data.Length - start));

                case 0x2:
                    return Encoding.BigEndianUnicode.GetString(this.data, start, (this.data.Length - start));

                case 0x3:
                    return Encoding.UTF8.GetString(this.data, start, (this.data.Length - start));
            }
            return Encoding.GetEncoding("iso-8859-1").GetString(this.data, start, (this.data.Length - start));
        }

        public string GetString()
        {
            // Decodes the whole payload with the encoding chosen by charCode.
            return this.GetString(0);
        }

        public byte[] GetBytes(int start, int length)
        {
            // A zero length returns null rather than an empty array.
            if (0 == length)
                return null;

            int copyLength;
            int dataLength = this.data.Length;
            // Clamps a range that runs past the payload. For example, with 10 data bytes, start 6
            // and length 8, 14 exceeds 10, so copyLength becomes 4 and bytes 6 to 9 are returned.
            if (dataLength < (start + length))
            {
                copyLength = dataLength - start;
            }
            else
            {
                copyLength = length;
            }
            // The result is a fresh array, unlike GetBytes(), which hands back the stored array
            // itself.
            byte[] dstArray = new byte[copyLength];
            Array.Copy(
                this.data,
                start,
                dstArray,
                0,
                copyLength);
            return dstArray;
        }

        public byte[] GetBytes()
        {
            // Returns the live payload array, so writes to the result change this item.
            return this.data;
        }

        /// <summary>
        /// Gives the same mapping as GetEncByCharCode, except that a null item or a null or empty
        /// payload yields Encoding.Default whatever its charCode.
        /// </summary>
        public static Encoding GetCharEncByCharCode(ID3FrameItem fi)
        {
            if (fi != null)
            {
                byte[] data = fi.data;
                if (data != null && 0 < data.Length)
                {
                    switch (fi.charCode)
                    {
                        case 0x1:
                            return Encoding.Unicode;

                        case 0x2:
                            return Encoding.BigEndianUnicode;

                        case 0x3:
                            return Encoding.UTF8;
                    }

                    // Code 0 and any unknown code map to Encoding.Default.
                    return Encoding.Default;
                }
            }

            return Encoding.Default;
        }

        /// <summary>
        /// Inverse of GetEncByCharCode. Encoding.Unicode gives 1, BigEndianUnicode gives 2 and UTF8
        /// gives 3; null or any other encoding gives 0.
        /// </summary>
        public static byte GetCharCodeByCharEnc(Encoding enc)
        {
            if (enc == null)
            {
                return 0x0;
            }

            // The == operator compares Encoding references here, so only the static instances
            // match. A separately constructed encoder object falls through to 0.
            if (enc == Encoding.Unicode)
            {
                return 0x1;
            }

            if (enc == Encoding.BigEndianUnicode)
            {
                return 0x2;
            }

            if (enc == Encoding.UTF8)
            {
                return 0x3;
            }

            return 0x0;
        }

        /// <summary>
        /// Turns the string into ASCII bytes, then compares only the first length bytes.
        /// </summary>
        public static bool BytesComp(byte[] a, string b, int length)
        {
            return ID3FrameItem.BytesComp(
                a,
                Encoding.ASCII.GetBytes(b),
                length);
        }

        /// <summary>
        /// Prefix comparison: true when the first length bytes of a and b are equal. Both arrays
        /// must hold at least length bytes, and either may be longer. A null array, or one shorter
        /// than length, yields false. A zero length with two non-null arrays yields true.
        /// </summary>
        public static bool BytesComp(byte[] a, byte[] b, int length)
        {
            if (a != null && b != null)
            {
                int aLength = a.Length;
                if (aLength >= (0x0 + length) && b.Length >= (0x0 + length))
                {
                    int start = 0x0;
                    int end = length;
                    while (start < end)
                    {
                        if (a[start] != b[start])
                        {
                            return false;
                        }
                        start++;
                    }

                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Exact match against the ASCII bytes of b, so "TIT2" matches only a 4-byte array, not one
        /// with trailing bytes.
        /// </summary>
        public static bool BytesComp(byte[] a, string b)
        {
            return ID3FrameItem.BytesComp(
                a,
                Encoding.ASCII.GetBytes(b));
        }

        /// <summary>
        /// Whole-array equality: lengths must be equal and every byte must match. Two empty arrays
        /// are equal, and a null on either side gives false.
        /// </summary>
        public static bool BytesComp(byte[] a, byte[] b)
        {
            if (a != null && b != null)
            {
                int length = a.Length;
                if (length == b.Length)
                {
                    int start = 0x0;
                    int end = length;
                    while (start < end)
                    {
                        if (a[start] != b[start])
                        {
                            return false;
                        }
                        start++;
                    }

                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// ID3V2 Frame Header Items are...
        ///   [ID -> 4 bytes (or 2bytes)]
        ///   [Size -> 4 bytes]
        ///   [Flags -> 2 bytes]
        /// ID3 contain various data ex. Artist, Album, etc.
        /// these data are with [ID -> 4 bytes (or 2bytes)]
        /// </summary>
        public static TagValue FrameID(byte[] fid)
        {
            // Each test is an exact whole-array match, and the first match wins. Several spellings
            // (plain word names, three-character IDs and four-character IDs) map to one TagValue.
            // A null or unlisted ID reaches TAG_NONE. For example, "TPE1" fails the title tests,
            // matches at the artist group and returns TAG_ARTIST.
            if (!ID3FrameItem.BytesComp(fid, Encoding.ASCII.GetBytes("NAME")))
            {
                if (!ID3FrameItem.BytesComp(fid, Encoding.ASCII.GetBytes("TT2")))
                {
                    if (!ID3FrameItem.BytesComp(fid, Encoding.ASCII.GetBytes("TIT2")))
                    {
                        if (!ID3FrameItem.BytesComp(fid, Encoding.ASCII.GetBytes("ARTIST")))
                        {
                            if (!ID3FrameItem.BytesComp(fid, Encoding.ASCII.GetBytes("TP1")))
                            {
                                if (!ID3FrameItem.BytesComp(fid, Encoding.ASCII.GetBytes("TPE1")))
                                {
                                    if (!ID3FrameItem.BytesComp(fid, Encoding.ASCII.GetBytes("ALBUM")))
                                    {
                                        if (!ID3FrameItem.BytesComp(fid, Encoding.ASCII.GetBytes("TAL")))
                                        {
                                            if (!ID3FrameItem.BytesComp(fid, Encoding.ASCII.GetBytes("TALB")))
                                            {
                                                if (!ID3FrameItem.BytesComp(fid, Encoding.ASCII.GetBytes("GENRE")))
                                                {
                                                    if (!ID3FrameItem.BytesComp(fid, Encoding.ASCII.GetBytes("TCO")) && !ID3FrameItem.BytesComp(fid, "TCON"))
                                                    {
                                                        if (!ID3FrameItem.BytesComp(fid, "YEAR") && !ID3FrameItem.BytesComp(fid, "TYE") && !ID3FrameItem.BytesComp(fid, "TYER"))
                                                        {
                                                            // TDRC is tested only after the year spellings, and
                                                            // it gets its own value, TAG_RECYEAR, instead of
                                                            // TAG_YEAR.
                                                            if (ID3FrameItem.BytesComp(fid, "TDRC"))
                                                            {
                                                                return TagValue.TAG_RECYEAR;
                                                            }
                                                            if (!ID3FrameItem.BytesComp(fid, "TBP") && !ID3FrameItem.BytesComp(fid, "TBPM"))
                                                            {
                                                                if (!ID3FrameItem.BytesComp(fid, "TRACK") && !ID3FrameItem.BytesComp(fid, "TRC") && !ID3FrameItem.BytesComp(fid, "TRCK"))
                                                                {
                                                                    if (!ID3FrameItem.BytesComp(fid, "COMMENT") && !ID3FrameItem.BytesComp(fid, "COM") && !ID3FrameItem.BytesComp(fid, "COMM"))
                                                                    {
                                                                        if (!ID3FrameItem.BytesComp(fid, "AENCORD") && !ID3FrameItem.BytesComp(fid, "CRA") && !ID3FrameItem.BytesComp(fid, "AENC"))
                                                                        {
                                                                            // TLEN is classified as TAG_CUETIME, the same value
                                                                            // SubTag gives for "DDJ/CUET".
                                                                            if (!ID3FrameItem.BytesComp(fid, "TLEN"))
                                                                            {
                                                                                return TagValue.TAG_NONE;
                                                                            }
                                                                            return TagValue.TAG_CUETIME;
                                                                        }
                                                                        return TagValue.TAG_AENC;
                                                                    }
                                                                    return TagValue.TAG_COMMENT;
                                                                }
                                                                return TagValue.TAG_TRACK;
                                                            }
                                                            return TagValue.TAG_BPM;
                                                        }
                                                        return TagValue.TAG_YEAR;
                                                    }
                                                }
                                                return TagValue.TAG_GENRE;
                                            }
                                        }
                                    }
                                    return TagValue.TAG_ALBUM;
                                }
                            }
                        }
                        return TagValue.TAG_ARTIST;
                    }
                }
            }
            return TagValue.TAG_TITLE;
        }

        public static TagValue SubTag(ID3FrameItem fi)
        {
            // fi is dereferenced without a null check, and a null subTag matches nothing, so it
            // ends at TAG_NONE.
            byte[] subTag = fi.subTag;
            byte[] verInfoSubTag = new byte[]{
                0x44,
                0x44,

                0x4A,
                0x2F,

                0x56,
                0x45,
                0x52,

                0x00
            };
            // The fixed byte sequence above is tried before the named "DDJ/..." sub-tags and must
            // match subTag exactly in length and content.
            if (ID3FrameItem.BytesComp(subTag, verInfoSubTag))
            {
                return TagValue.TAG_VERINFO;
            }
            else if (ID3FrameItem.BytesComp(subTag, Encoding.ASCII.GetBytes("DDJ/L1AT")))
            {
                return TagValue.TAG_A1TIME;
            }
            else if (ID3FrameItem.BytesComp(subTag, Encoding.ASCII.GetBytes("DDJ/L2AT")))
            {
                return TagValue.TAG_A2TIME;
            }
            else if (ID3FrameItem.BytesComp(subTag, Encoding.ASCII.GetBytes("DDJ/L1BT")))
            {
                return TagValue.TAG_B1TIME;
            }
            else if (ID3FrameItem.BytesComp(subTag, "DDJ/L2BT"))
            {
                return TagValue.TAG_B2TIME;
            }
            else if (ID3FrameItem.BytesComp(subTag, "DDJ/CUET"))
            {
                return TagValue.TAG_CUETIME;
            }
            else if (ID3FrameItem.BytesComp(subTag, "DDJ/L1AP"))
            {
                return TagValue.TAG_PBPMA1;
            }
            else if (ID3FrameItem.BytesComp(subTag, "DDJ/L2AP"))
            {
                return TagValue.TAG_PBPMA2;
            }
            else if (ID3FrameItem.BytesComp(subTag, "DDJ/STUP"))
            {
                return TagValue.TAG_SETUPINFO;
            }
            // Tries the numbered marks "DDJ/MK01" through "DDJ/MK30", with j giving the two-digit,
            // one-based suffix.
            int i = 0;
            while (i < 30)
            {
                int j = i + 1;
                if (ID3FrameItem.BytesComp(subTag, "DDJ/MK" + j.ToString("00")))
                {
                    // Stores the zero-based index, so "DDJ/MK05" sets serialCount to 4.
                    // serialCount is left unchanged when no mark matches.
                    fi.serialCount = i;
                    return TagValue.TAG_MARK;
                }
                i = j;
            }
            return TagValue.TAG_NONE;
        }

        /// <summary>
        /// Same code-to-encoding table as GetCharEncByCharCode, taking a bare code instead of an
        /// item and not looking at any payload.
        /// </summary>
        public static Encoding GetEncByCharCode(Int32 charCode)
        {
            switch (charCode) {
                case 0x1:
                    return Encoding.Unicode;

                case 0x2:
                    return Encoding.BigEndianUnicode;

                case 0x3:
                    return Encoding.UTF8;
            }

            return Encoding.Default;
        }

        /// <summary>
        /// Overridable cleanup hook; this class's own version returns without releasing anything.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            return;
        }

        public void Dispose()
        {
            // Runs the virtual hook first, so a subclass override can clean up, and then removes
            // the object from finalization.
            this.Dispose(true);
            GC.SuppressFinalize(this);
            return;
        }
    }
}
