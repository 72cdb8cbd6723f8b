/*
 * Reads the marks of an old EDL file. Open accepts only two fixed file names, compared without
 * regard to case, and sets the EDL type from the name. It then keeps a read-only FileStream open.
 * Read parses that stream into fixed 8-byte records. Close resets the type and releases the
 * stream. Failures go into a shared EDLMarkError with a message for the user.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.IO;
using DDJUtility;

namespace EDLMarkEditor
{
    public class EDLMarkReader : IDisposable
    {
        FileStream fs = null;
        EDLType type = EDLType.None;
        List<EDLMark> mark = new List<EDLMark>();
        EDLMarkError error = new EDLMarkError();

        void CloseNotify(){
            Close();
        }

        /// <summary>
        /// Returns the chosen path, or null when the dialog is cancelled.
        /// </summary>
        public String ShowOpenDialog(String _directory)
        {
            OpenFileDialog f = new OpenFileDialog();
            f.InitialDirectory = _directory;
            f.Filter = "EDL files (*.EDL)|*.EDL";
            f.FilterIndex = 0;
            f.Title = "Import Old Mark ...";
            f.RestoreDirectory = true;
            if(f.ShowDialog() == DialogResult.OK) return f.FileName;
            return null;
        }

        public bool Open(String _filename)
        {
            // Closing first releases any stream left from an earlier Open and resets the type, so
            // a failed Open leaves nothing open.
            Close();
            String filename = null;
            try {
                filename = Path.GetFileName(_filename);
            } catch(Exception e){
                error.exception = e; error.message = "File not found.";
                Close();
                return false;
            }
            // Only the base name is checked, so the file can sit in any directory.
            if(String.Compare(filename, "EVTAREL660.EDL", true) == 0){
                type = EDLType.EVTAREL660;
            } else if(String.Compare(filename, "EVTAREL670.EDL", true) == 0){
                type = EDLType.EVTAREL670;
            } else {
                type = EDLType.None;
                // An unsupported name clears any earlier exception, so only the message describes
                // this failure.
                error.exception = null; error.message = "Unable to open the file out of support.";
                Close();
                return false;
            }
            try {
                fs = new FileStream(_filename, FileMode.Open, FileAccess.Read);
            } catch(Exception e){
                error.exception = e; error.message = "File not found.";
                Close();
                return false;
            }
            return true;
        }

        public void Close()
        {
            // The type is reset even when no stream is open.
            type = EDLType.None;
            if(fs != null) fs.Close();
            if(fs != null){
                fs.Dispose();
                fs = null;
            }
        }

        public String GetFileName()
        {
            // Returns null while no file is open.
            if(fs == null) return null;
            return fs.Name;
        }
        public EDLType GetEDLType()
        {
            return type;
        }

        /// <summary>
        /// Each record holds a two-byte track number, a four-byte elapsed time, an attribute byte
        /// and a reserved byte. The two numbers are passed through Endian.Convert. The same list
        /// instance is returned and refilled on every call, so a caller holding it sees it change
        /// on the next Read.
        /// </summary>
        public List<EDLMark> Read()
        {
            if(fs == null) return null;
            BinaryReader br = new BinaryReader(fs);
            // Each Read starts from the first record.
            fs.Position = 0;
            mark.Clear();
            EDLMark mk;
            long i = 0;
            // Only whole records are read: a 20-byte file gives 2 marks and its last 4 bytes are
            // ignored.
            long markMax = (fs.Length / 8);
            for(; i<markMax; i++){
                mk = new EDLMark();
                mk.trackNumber = Endian.Convert(br.ReadUInt16());
                mk.elapsedTime = Endian.Convert(br.ReadUInt32());
                mk.attributeCode = br.ReadByte();
                mk.reserved = br.ReadByte();
                mark.Add(mk);
            }
            return mark;
        }

        public EDLMarkError GetLastError(){
            return error;
        }

        #region IDisposable メンバ
        protected virtual void Dispose(bool disposing)
        {
            if(disposing){
                Close();
            }
        }
        public void Dispose(){
            Dispose(true);
            GC.SuppressFinalize(this);
        }
        #endregion
    }
}
