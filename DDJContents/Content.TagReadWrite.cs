/*
 * Reads and writes a content's tag fields for MP3 and WAVE files. LoadStateByFullPath picks the
 * container from the first bytes and loads either the ID3v2 tag or the RIFF tag. The Get methods
 * then copy frames into fields such as musicName, bpm and marks, and the Set methods copy them
 * back, all through CurrentTag. SaveByFullPath writes a complete new file beside the original,
 * keeping the audio bytes, and swaps it in once the write has finished. tagType is the shared
 * switch that CurrentTag follows, so it must name the container before any Get or Set call.
 */
using System;
using System.Globalization;
using System.IO;
using System.Runtime.InteropServices;
using System.Text;

namespace DDJContents {
    public partial class Content {
        // ８．３フォーマットのパスを取得する（stubs/kernel32.c が代わりをする環境もある）
        [DllImport("kernel32.dll", CharSet = CharSet.Auto)]
        private static extern uint GetShortPathName(string lpszLongPath, StringBuilder lpszShortPath, uint cchBuffer);

        private void WriteErrorLog(Exception ex, string msg) {
            Module1.WriteErrorLog(ex, msg);
        }

        /// <summary>
        /// 指定されたファイルの種類を認識し、タグを読み込む
        /// </summary>
        /// <param name="fullPath">ファイルのフルパス</param>
        /// <returns>認識に成功したらＴｒｕｅ、失敗したらＦａｌｓｅを返す</returns>
        public bool LoadStateByFullPath(string fullPath) {
            // Both tags are cleared first so nothing from a previous file survives.
            id3Tag = null;
            riffTag = null;

            if(!File.Exists(fullPath)) {
                contentTypeErrorCode = ContentTypeErrorEnum.CTE_FILE_EXISTS;
                return false;
            }

            // Any existing file that isn't RIFF/WAVE is treated as MP3; the only false return is a
            // missing file.
            if(IsRiffWave(fullPath)) {
                mediaType = DDJUtility.MediaType.MWAVE;
                tagType = DDJUtility.TagType.TRIFF;
                // ID32チャンクが無い、または中のタグが読めない
                if(!LoadRIFF(fullPath) || !riffTag.tag) {
                    riffTag.id3Tag = null;
                }
            }
            else {
                mediaType = DDJUtility.MediaType.MMP3;
                tagType = DDJUtility.TagType.TID3_V2;
                // タグが無い
                if(!LoadID3(fullPath)) {
                    // A file without a tag still loads and returns true, with id3Tag null.
                    id3Tag = null;
                }
            }

            contentTypeErrorCode = ContentTypeErrorEnum.CTE_SUCCESS;
            return true;
        }

        private void ReadParams(string drvLetter) {
            // tagType, set by LoadStateByFullPath or SaveByFullPath, picks the reader; anything
            // other than TRIFF goes to ID3.
            if(tagType == DDJUtility.TagType.TRIFF) {
                ReadParamsRIFF();
            }
            else {
                ReadParamsID3(drvLetter);
            }
        }

        private void ReadParamsByFullPath(string fullPath) {
            if(tagType == DDJUtility.TagType.TRIFF) {
                ReadParamsRIFF();
            }
            else {
                ReadParamsID3ByFullPath(fullPath);
            }
        }

        /// <summary>
        /// タグ（MP3はID3v2、WAVEはRIFFのID32チャンク）を書き込んでファイルを保存する。音声データはそのまま写す
        /// </summary>
        /// <param name="fullPath">保存するファイルのフルパス</param>
        /// <returns>保存に成功したかどうか（ｔｒｕｅ－成功、ｆａｌｓｅ－失敗）</returns>
        public bool SaveByFullPath(string fullPath) {
            saving = true;
            try {
                // The temporary file sits in the same folder under a random name, so the final
                // move stays on one volume.
                string tmpPath = Path.Combine(Path.GetDirectoryName(Path.GetFullPath(fullPath)), Path.GetRandomFileName());

                // The container is detected again from the file on disk, so tagType follows the
                // file rather than the loaded state.
                if(IsRiffWave(fullPath)) {
                    tagType = DDJUtility.TagType.TRIFF;
                    if(riffTag == null) {
                        // A WAVE file that was never loaded gets an empty RiffTag before the
                        // fields are written into it.
                        riffTag = new RiffTag();
                    }
                    WriteParamsRIFF();
                    WriteRIFF(fullPath, tmpPath, riffTag.id3Tag.GetBuffer());
                }
                else {
                    tagType = DDJUtility.TagType.TID3_V2;
                    WriteParamsID3();
                    WriteMP3(fullPath, tmpPath);
                }

                // The original is deleted only after the temporary file is complete; any exception
                // before this point leaves it in place.
                File.Delete(fullPath);
                File.Move(tmpPath, fullPath);
                return true;
            }
            catch(Exception ex) {
                // Errors are logged and turned into a false return; saving is reset in either
                // case.
                WriteErrorLog(ex, "DDJContets.dll" + " [Content::SaveByFullPath]");
            }
            finally {
                saving = false;
            }

            return false;
        }

        private static bool IsRiffWave(string fullPath) {
            using(FileStream fs = File.OpenRead(fullPath)) {
                // Reads 12 bytes: "RIFF", four size bytes, then "WAVE". ASCII decoding gives one
                // character per byte, so only a shorter file fails the length check.
                string head = Encoding.ASCII.GetString(new BinaryReader(fs).ReadBytes(12));
                return head.Length == 12 && head.StartsWith("RIFF") && head.EndsWith("WAVE");
            }
        }

        // 新しいID3v2タグの後ろに、元のファイルの既存ID3v2タグより後ろ（音声とID3v1）を写す
        private void WriteMP3(string fullPath, string tmpPath) {
            using(FileStream src = File.OpenRead(fullPath)) {
                long start = 0;
                // start receives, by ref, the offset where copying of the original begins.
                ID3Tag.AnalysisID3Tag(new BinaryReader(src), ref start);

                // Creating the stream truncates the temporary file, so the new tag goes first and
                // the Append stream below adds the rest after it.
                id3Tag.SaveToStream(new FileStream(tmpPath, FileMode.Create), null);
                using(FileStream dst = new FileStream(tmpPath, FileMode.Append)) {
                    src.Position = start;
                    src.CopyTo(dst);
                }
            }
        }

        // 元のチャンクを（ID32を除いて）写し、最後にID32チャンクを付ける
        private static void WriteRIFF(string fullPath, string tmpPath, byte[] tagBuffer) {
            using(FileStream src = File.OpenRead(fullPath))
            using(FileStream dst = new FileStream(tmpPath, FileMode.Create)) {
                BinaryReader br = new BinaryReader(src);
                BinaryWriter bw = new BinaryWriter(dst);
                bw.Write(br.ReadBytes(12));     // "RIFF" サイズ "WAVE"（サイズは最後に書き直す）

                // A chunk header is 8 bytes (4 for the ID, 4 for the size), so the loop ends when
                // fewer remain and any trailing bytes are dropped.
                while(src.Length - src.Position >= 8) {
                    ChunkItem chunk = new ChunkItem();
                    chunk.ReadChunk(br);
                    long dataStart = src.Position;
                    // The size is clamped to what is left, so a chunk claiming more than the file
                    // holds is copied, and its size written, with its real length.
                    uint len = (uint)Math.Min(chunk.size, src.Length - dataStart);

                    // Every existing ID32 chunk is skipped, so the output ends up with exactly
                    // one, appended at the end.
                    if(!ID3FrameItem.BytesComp(chunk.chunkID, "ID32")) {
                        bw.Write(chunk.chunkID);
                        bw.Write(len);
                        CopyBytes(src, dst, len);
                        if((len & 1) != 0) {
                            bw.Write((byte)0);      // 奇数長のチャンクの後ろの詰め物
                        }
                    }
                    // Skips the data and its pad byte: a 5-byte chunk moves the source to
                    // dataStart + 6, matching the pad written above.
                    src.Position = dataStart + len + (len & 1);
                }

                ChunkItem id32 = new ChunkItem();
                id32.chunkID = Encoding.ASCII.GetBytes("ID32");
                id32.data = tagBuffer;
                id32.size = (uint)tagBuffer.Length;
                id32.WriteChunk(bw);
                // The new tag chunk gets the same even-length padding.
                if((id32.size & 1) != 0) {
                    bw.Write((byte)0);
                }

                // The RIFF size leaves out the 8 bytes of "RIFF" and the size field itself: a
                // 1000-byte output gets 992.
                bw.Seek(4, SeekOrigin.Begin);
                bw.Write((uint)(dst.Length - 8));
            }
        }

        private static void CopyBytes(Stream src, Stream dst, long length) {
            byte[] buffer = new byte[81920];
            while(length > 0) {
                int n = src.Read(buffer, 0, (int)Math.Min(buffer.Length, length));
                // A source that ends early stops the copy, so fewer than length bytes may be
                // written.
                if(n <= 0) break;
                dst.Write(buffer, 0, n);
                length -= n;
            }
        }

        // 読み書きの対象のタグ
        private ID3Tag CurrentTag() {
            // For WAVE, the ID3 tag lives inside riffTag.
            return (tagType == DDJUtility.TagType.TRIFF) ? riffTag.id3Tag : id3Tag;
        }

        // フレームの文字コードのままテキストを取得する（ID3v1の値は末尾の詰め物を除く）
        private DDJString.ByteString GetTagText(TagValue tv, bool loadFromV1) {
            ID3Tag tag = CurrentTag();
            // The text keeps the frame's own character encoding rather than being converted.
            DDJString.ByteString value = tag.GetData(tv, ID3FrameItem.GetCharEncByCharCode(tag.Get(tv)));
            // ID3v1 fields are fixed width and padded, so NULs and then spaces are trimmed: "Title
            // \0\0" becomes "Title".
            return loadFromV1 ? value.TrimEnd(0).TrimEnd((byte)' ') : value;
        }

        // 空でなければテキストをフレームに設定する。フレームの文字コードは変えない（値は同じフレームか
        // ID3v1 から読んだバイト列のままで、新しいフレームは 0）
        private void SetTagText(TagValue tv, DDJString.ByteString value) {
            // An empty or all-NUL value leaves the existing frame as it is, so clearing a field in
            // memory doesn't remove it from the tag.
            if(!value.IsNullOrEmpty()) {
                CurrentTag().SetData(tv, value);
            }
        }

        void GetMusicName(bool loadFromV1) {
            musicName = GetTagText(TagValue.TAG_TITLE, loadFromV1);
        }

        void GetArtist(bool loadFromV1) {
            artist = GetTagText(TagValue.TAG_ARTIST, loadFromV1);
        }

        void GetAlbum(bool loadFromV1) {
            album = GetTagText(TagValue.TAG_ALBUM, loadFromV1);
        }

        /// <summary>
        /// ジャンルの取得（ＩＤ３Ｖ１はジャンル番号なので名前に変換する）
        /// </summary>
        void GetMusicGenre(bool loadFromV1) {
            if(loadFromV1) {
                // In ID3v1 the genre is one byte, used as an index into GenreTable.names.
                byte[] genre = CurrentTag().GetData(TagValue.TAG_GENRE).GetByteString();
                musicGenre = new DDJString.ByteString();
                // A number past the table, such as 200, leaves musicGenre empty; Max is the
                // table's last index.
                if(genre.Length > 0 && genre[0] <= DDJUtility.GenreTable.Max) {
                    musicGenre.SetString(DDJUtility.GenreTable.names[genre[0]]);
                }
            }
            else {
                musicGenre = GetTagText(TagValue.TAG_GENRE, false);
            }
        }

        /// <summary>
        /// 年の取得（無ければ録音日時 TDRC の先頭の年）
        /// </summary>
        void GetRecYear(bool loadFromV1) {
            recYear = GetTagText(TagValue.TAG_YEAR, loadFromV1);
            // Empty or all-NUL year text falls back to the recording time frame.
            if(recYear.IsNullOrEmpty()) {
                recYear = GetTagText(TagValue.TAG_RECYEAR, loadFromV1);
            }

            string year = GetString(recYear);
            short yearN;
            // Only the first RY_LEN characters are parsed. If they are missing or not a number,
            // RecYearN becomes -1.
            if(year.Length >= (int)RecYearEnum.RY_LEN && short.TryParse(year.Substring(0, (int)RecYearEnum.RY_LEN), out yearN)) {
                RecYearN = yearN;
            }
            else {
                RecYearN = -1;
            }
        }

        /// <summary>
        /// BPMの取得（100倍の値で持つ）
        /// </summary>
        void GetBPM() {
            // Text that doesn't parse falls back to -1, which is scaled and range-checked like any
            // other value. "128.5" gives 12850.
            double value = GetDouble(GetTagText(TagValue.TAG_BPM, false), -1) * 100;
            if(value >= (int)BPMEnum.BPM_MIN && value <= (int)BPMEnum.BPM_MAX) {
                // Rounded to the nearest hundredth of a beat and stored as an integer.
                bpm = (int)Math.Round(value);
            }
            else {
                bpm = (int)BPMEnum.BPM_INVALID;
            }
        }

        /// <summary>
        /// マークの取得（TXXX DDJ/MK01～DDJ/MK30 の10進数）
        /// </summary>
        void GetMark() {
            ID3Tag tag = CurrentTag();
            marks.Clear();
            // The 30 mark frames are read by serial. Frames that are empty or not numbers are
            // skipped, so the list closes up, and later marks move to lower serials when SetMark
            // writes them back.
            for(int serial = 0; serial < 30; serial++) {
                long value;
                if(long.TryParse(GetString(tag[serial]), out value)) {
                    marks.Add(value);
                }
            }
        }

        void SetMusicName() {
            SetTagText(TagValue.TAG_TITLE, musicName);
        }

        void SetArtist() {
            SetTagText(TagValue.TAG_ARTIST, artist);
        }

        void SetAlbum() {
            SetTagText(TagValue.TAG_ALBUM, album);
        }

        void SetMusicGenre() {
            SetTagText(TagValue.TAG_GENRE, musicGenre);
        }

        void SetRecYear() {
            // Text from the tag wins. The number is written only when there is no text and it
            // isn't -1.
            if(!recYear.IsNullOrEmpty()) {
                SetTagText(TagValue.TAG_YEAR, recYear);
            }
            else if(recYearN != -1) {
                SetTagText(TagValue.TAG_YEAR, GetBytes(recYearN.ToString()));
            }
        }

        void SetBPM() {
            if(bpm != (int)BPMEnum.BPM_INVALID) {
                // The invariant culture keeps '.' as the decimal point in any locale: 12850
                // becomes "128.5".
                SetTagText(TagValue.TAG_BPM, GetBytes((bpm / 100.0).ToString(CultureInfo.InvariantCulture)));
            }
        }

        // バージョン情報（4文字）を TXXX DDJ/VER に書く
        void SetVerInfo() {
            // Most significant byte first: 0x01020304 becomes bytes 01 02 03 04.
            byte[] ver = { (byte)(verInfo >> 24), (byte)(verInfo >> 16), (byte)(verInfo >> 8), (byte)verInfo };
            CurrentTag().SetData(TagValue.TAG_VERINFO, new DDJString.ByteString(ver));
        }

        /// <summary>
        /// マークを TXXX DDJ/MKnn に書く（値は "\0" + 10進数 + "\0"）。無くなったマークのフレームは空にして書かないようにする
        /// </summary>
        void SetMark() {
            ID3Tag tag = CurrentTag();
            for(int serial = 0; serial < 30; serial++) {
                // Marks fill serials from 0 in list order.
                if(serial < marks.Count) {
                    tag[serial] = GetBytes("\0" + marks[serial].ToString() + "\0");
                }
                else if(!tag[serial].IsNullOrEmpty()) {
                    tag[serial] = new DDJString.ByteString();
                }
            }
        }

        /// <summary>
        /// ＩＤ３Ｖ１のタグを新しいＩＤ３Ｖ２のタグに置き換える（値は読み込み済みのフィールドから Set～ が書く）
        /// </summary>
        void UpgradeID3v1Tov2(int minorVer, int revision) {
            ID3Tag tag = new ID3Tag();
            // The new, empty tag replaces the old object, so none of the ID3v1 frames carry over
            // into it.
            tag.CreateTag(2, minorVer, revision);
            if(tagType == DDJUtility.TagType.TRIFF) {
                riffTag.id3Tag = tag;
            }
            else {
                id3Tag = tag;
            }
        }

        /// <summary>
        /// TLENフレームを書かないようにする（編集で長さが変わるため）
        /// 読み込んだTLENは TAG_CUETIME、作ったものは TAG_TLEN になっている
        /// </summary>
        void DeleteTLen() {
            ID3Tag tag = CurrentTag();
            foreach(TagValue tv in new TagValue[] { TagValue.TAG_TLEN, TagValue.TAG_CUETIME }) {
                ID3FrameItem item;
                // For the loop to end, Get(tv) must stop returning an item once its tagValue is
                // TAG_NONE. The loop also stops at the first match whose frame ID isn't TLEN.
                while((item = tag.Get(tv)) != null && ID3FrameItem.BytesComp(item.frameID, "TLEN")) {
                    item.data = null;
                    item.tagValue = TagValue.TAG_NONE;
                }
            }
        }
    }
}
