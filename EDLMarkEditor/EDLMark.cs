using System;

namespace EDLMarkEditor
{
    /// <summary>
    /// One 8-byte record of an .EDL file (EDLMarkReader.Read): track number, elapsed time of the
    /// mark from the start of the track (ms), attribute code and a reserved byte.
    /// </summary>
    public class EDLMark
    {
        public ushort trackNumber;
        public uint elapsedTime;
        public byte attributeCode;
        public byte reserved;
    }

    /// <summary>
    /// The recorder an .EDL file comes from, told by its file name.
    /// </summary>
    public enum EDLType
    {
        None,
        EVTAREL660,
        EVTAREL670,
    }

    /// <summary>
    /// The last error of the reader or the importer: the exception caught (or null) and the
    /// message for the user (or null).
    /// </summary>
    public class EDLMarkError
    {
        public Exception exception = null;
        public String message = null;
    }
}
