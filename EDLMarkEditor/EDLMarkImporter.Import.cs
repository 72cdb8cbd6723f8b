/*
 * Imports the marks of an .EDL file into the .wav and .mp3 recordings in the same folder. Import
 * reads and copies the marks on the calling thread. ImportThread then searches the folder, groups
 * the marks by track number and, track by track, passes each file that IsEDLFile accepts for that
 * track to InternalImport. WaveImport and Mp3Import read the rate figures a file needs and close
 * it before WriteMark replaces its marks through Content. Progress and the final result reach the
 * caller's callback from the worker thread; AbortImport stops the run between files and during the
 * folder search.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using DDJContents;
using WaveFileIO;
using Mp3FileIO;

namespace EDLMarkEditor
{
    public partial class EDLMarkImporter
    {
        /// <summary>
        /// Progress 0..100 of the import; the last call has _isFinish true and gives -1 when a file
        /// could not be written.
        /// </summary>
        public delegate void ImportProgressCallback(int _percentage, bool _isFinish);

        /// <summary>
        /// Set by Import just before the worker starts; ImportThread and WriteMark call it on the
        /// worker thread, not the UI thread.
        /// </summary>
        ImportProgressCallback callback = null;
        /// <summary>
        /// Taken from the .EDL file's path; it is the only folder the worker searches.
        /// </summary>
        String edlDirectory = null;

        /// <summary>
        /// Reads the .EDL file and starts writing its marks into the recordings of its folder on a
        /// worker thread. False, with GetLastError, when the .EDL file cannot be read.
        /// </summary>
        public bool Import(String _edlFilename, ImportProgressCallback _callback){
            using(EDLMarkReader reader = new EDLMarkReader()){
                // The reader's error is copied here so GetLastError still reports it after the
                // using block disposes the reader.
                if(!reader.Open(_edlFilename)){
                    error.exception = reader.GetLastError().exception; error.message = reader.GetLastError().message;
                    return false;
                }
                try {
                    type = reader.GetEDLType();
                    // Read は読み手の持つリストを返すのでコピーしておく
                    mark = new List<EDLMark>(reader.Read());
                    // Taken while the reader is still open, because the using block disposes it on
                    // the next line.
                    edlDirectory = Path.GetDirectoryName(reader.GetFileName());
                } catch(Exception e){
                    error.exception = e; error.message = "Unable to read the file.";
                    return false;
                }
            }
            callback = _callback;
            // Cleared before the thread starts, so an abort from an earlier run does not stop this
            // one.
            importAbort = false;
            Thread importThread = new Thread(ImportThread);
            // As a background thread it does not keep the process alive if the application exits
            // during an import.
            importThread.IsBackground = true;
            importThread.Start();
            return true;
        }

        void ImportThread(){
            // .EDL と同じフォルダの録音ファイルを探す
            searcher = new FileSearcher.MFileSearcher();
            searcher.SetRule(new String[]{ Path.Combine(edlDirectory, "*.wav"), Path.Combine(edlDirectory, "*.mp3") }, (int)FileSearcher.RuleType.FILE);
            // ok is false when the search was aborted or failed. No track is then processed, and
            // the final callback gives -1 unless the run was aborted.
            bool ok = (searcher.WaitForEnumFile() == 0);
            String[] files = searcher.GetFileList();
            searcher.Dispose();
            searcher = null;

            // トラックごとにマークをまとめる
            SortedDictionary<ushort, List<EDLMark>> tracks = new SortedDictionary<ushort, List<EDLMark>>();
            // The SortedDictionary hands tracks to the loop in ascending track number, and marks
            // keep their .EDL order within each track.
            foreach(EDLMark mk in mark){
                if(!tracks.ContainsKey(mk.trackNumber)) tracks[mk.trackNumber] = new List<EDLMark>();
                tracks[mk.trackNumber].Add(mk);
            }
            int done = 0;
            int percentage = 0;
            foreach(KeyValuePair<ushort, List<EDLMark>> track in tracks){
                if(!ok || importAbort) break;
                // Integer division: with 3 tracks this gives 33, 66 and then 100. Every file of
                // one track reports the same figure.
                percentage = ++done * 100 / tracks.Count;
                foreach(String file in files){
                    // Once ok turns false, the remaining files are skipped and the outer loop
                    // stops before the next track.
                    if(ok && IsEDLFile(file, (Int16)track.Key)){
                        try {
                            ok = InternalImport(file, track.Value, percentage);
                        } catch(Exception e){
                            // The exception is kept without a user message, and the run ends after
                            // this track.
                            error.exception = e; error.message = null;
                            ok = false;
                        }
                    }
                }
            }
            // An abort reports the last percentage reached, or 0 if no track was started, instead
            // of 100 or -1.
            if(importAbort) callback(percentage, true);
            else callback(ok ? 100 : -1, true);
        }

        // 読み手はマークを書く (ファイルを置き換える) 前に閉じる
        bool WaveImport(String _filename, List<EDLMark> _mark, Int32 _percentage){
            double samplesPerSec, samplesPerSubFrame;
            using(WaveFileReader reader = new WaveFileReader(_filename)){
                // A file the reader does not accept is left untouched and the result is false.
                if(!reader.IsWaveFile()) return false;
                samplesPerSec = reader.GetSamplesPerSec(); samplesPerSubFrame = reader.GetSamplesPerSubFrame();
            }
            return WriteMark(_filename, _mark, samplesPerSec, samplesPerSubFrame, _percentage);
        }

        bool Mp3Import(String _filename, List<EDLMark> _mark, Int32 _percentage){
            double samplesPerSec, samplesPerSubFrame;
            using(Mp3FileReader reader = new Mp3FileReader(_filename)){
                if(!reader.IsMp3File()) return false;
                samplesPerSec = reader.GetSamplesPerSec(); samplesPerSubFrame = reader.GetSamplesPerSubFrame();
            }
            return WriteMark(_filename, _mark, samplesPerSec, samplesPerSubFrame, _percentage);
        }

        /// <summary>
        /// Replaces the file's marks with the track's marks. The elapsed time (ms) becomes the
        /// file's mark unit, sub-frames: the converse of Form1.LoadMarkPoint.
        /// </summary>
        bool WriteMark(String _filename, List<EDLMark> _mark, double _samplesPerSec, double _samplesPerSubFrame, Int32 _percentage){
            Content content = new Content();
            if(!content.LoadByFullPath(_filename)) return false;
            content.ClearMark();
            foreach(EDLMark mk in _mark){
                // The mark is converted from milliseconds to sub-frames and rounded. For example,
                // 2000 ms at 44100 samples/s with 588 samples per sub-frame gives 2000 * 44100 /
                // 588000 = 150, and adding 0.5 before truncating keeps it at 150.
                content.AddMark((long)(mk.elapsedTime * _samplesPerSec / (_samplesPerSubFrame * 1000) + 0.5));
            }
            if(!content.SaveByFullPath(_filename)) return false;
            // Progress is reported only after the file has been saved.
            callback(_percentage, false);
            return true;
        }

        void AbortImport(){
            importAbort = true;
            // A local copy is used because the worker sets searcher to null when its search ends,
            // which could happen between the null check and the call.
            FileSearcher.MFileSearcher s = searcher;
            if(s != null) s.AbortEnumFile();
        }
    }
}
