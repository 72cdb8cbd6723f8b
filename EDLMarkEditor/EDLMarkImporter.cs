/*
 * Imports EDL marks from audio files: InternalImport checks its arguments and sends the file by
 * extension to WaveImport or Mp3Import. IsEDLFile matches a file name to a track number. Failures
 * from path handling are kept in one shared EDLMarkError that GetLastError returns. Disposing the
 * importer, like AbortNotify, calls AbortImport.
 */
using System;
using System.Security;
using System.Collections.Generic;
using System.IO;
using DDJContents;

namespace EDLMarkEditor
{
    public partial class EDLMarkImporter : IDisposable
    {
        String mpglang1 = null;
        EDLType type = EDLType.None;
        List<EDLMark> mark = null;
        bool importAbort = false;
        FileSearcher.MFileSearcher searcher = null;
        FileSearcher.ObjectCallbackReceiver searcherCallback = null;
        EDLMarkError error = new EDLMarkError();

        public EDLMarkError GetLastError(){
            return error;
        }

        /// <summary>
        /// Returns true when the name without extension ends with the track number padded to three
        /// digits, e.g. track 7 matches "SONG007.wav". Numbers above 999 are rejected because they
        /// cannot fit that three-digit suffix.
        /// </summary>
        bool IsEDLFile(String _filename, Int16 _trackNumber){
            if(_filename == null) return false;
            if(_trackNumber > 999) return false;
            String filenameWithoutExtension = null;
            try {
                filenameWithoutExtension = Path.GetFileNameWithoutExtension(_filename);
            } catch(Exception e){
                // A path error is recorded with the exception only and a null message.
                error.exception = e; error.message = null;
                return false;
            }
            // Names shorter than three characters cannot hold the suffix.
            if(filenameWithoutExtension.Length < 3) return false;
            return filenameWithoutExtension.EndsWith(_trackNumber.ToString("000"));
        }

        bool InternalImport(String _filename, List<EDLMark> _mark, Int32 _percentage){
            if(_filename != null && _mark != null && _percentage >= 0){
                // The extension check ignores case, so ".WAV" also matches. Null arguments, a
                // negative percentage or any other extension return false and leave the error
                // unchanged.
                if(String.Compare(Path.GetExtension(_filename), ".wav", true) == 0){
                    return WaveImport(_filename, _mark, _percentage);
                }
                if(String.Compare(Path.GetExtension(_filename), ".mp3", true) == 0){
                    return Mp3Import(_filename, _mark, _percentage);
                }
                return false;
            }
            return false;
        }

        delegate void SearcherCallback();

        #region IDisposable メンバ
        void AbortNotify(){
            AbortImport();
        }
        public void SetImportAbort(bool _importAbort){ importAbort = _importAbort; }
        protected virtual void Dispose(bool disposing)
        {
            if(disposing){
                AbortImport();
            }
        }
        public void Dispose(){
            Dispose(true);
            GC.SuppressFinalize(this);
        }
        #endregion
    }

}
