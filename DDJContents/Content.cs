/*
 * Holds the tag metadata of one audio file (title, artist, album, genre, year, BPM, version info,
 * duration and a list of mark values) and moves it between plain fields and the file's ID3 tag or
 * the ID3 tag embedded in RIFF data. A constructor calls Clear, resolves the file's 8.3 short
 * names into pathName and fileName, then calls Load, which runs LoadState to recognise the file
 * and ReadParams to copy tag values into the fields. Save rebuilds the full path and hands it to
 * SaveByFullPath. LoadAsync and SaveAsync run the same work on a new thread and report through
 * busy flags, result flags and the loaded and saved handlers.
 */
using System;
using System.IO;
using System.Runtime.InteropServices;
using System.Text;
using System.Threading;
using System.Collections.Generic;

namespace DDJContents {
    /// <summary>
    /// コンテンツクラス
    /// </summary>
    public partial class Content : IDisposable {
        /// <summary>
        /// SetFileNames fills these with the 8.3 short file name and short directory path; Save and
        /// LoadState combine them with a drive letter.
        /// </summary>
        public string fileName;
        public string pathName;

        public string fileNameOrg;
        public string pathNameOrg;

        public DDJUtility.MediaType mediaType;
        public DDJUtility.TagType tagType;

        public ushort masterID;
        public ushort fileFormatTblID;

        /// <summary>
        /// Invoked on the worker thread at the end of LoadAsync and SaveAsync with a null sender;
        /// Clear sets both to null, so handlers must be attached after any Clear call.
        /// </summary>
        public EventHandler loaded;
        public EventHandler saved;

        private DDJString.ByteString musicName;
        private DDJString.ByteString artist;
        private DDJString.ByteString album;
        private DDJString.ByteString recYear;
        private short recYearN;
        private DDJString.ByteString comment;
        private DDJString.ByteString trackNo;
        private DDJString.ByteString musicGenre;
        private int bpm;
        private uint verInfo;
        private uint duration;
        private ID3Tag id3Tag;
        private RiffTag riffTag;

        /// <summary>
        /// Mark values in order; AddMark and InsertMark refuse to grow the list past 30 entries,
        /// and Clear and ClearMark empty it.
        /// </summary>
        private readonly List<long> marks = new List<long>();

        /// <summary>
        /// loading and saving are busy flags read through IsLoding and IsSaving, and the result
        /// flags hold the bool returned by Load or Save on the worker threads.
        /// </summary>
        private bool loading;
        private bool saving;
        private string loadingDrvLetter;
        private string savingDrvLetter;
        private bool loadingResult;
        private bool savingResult;

        private ContentTypeErrorEnum contentTypeErrorCode;
        private TagFrameCharCode tfCharCode;
        DDJSound.MusicHeaderInfo mhInfo;    // このファイルが持つ楽曲情報

        // タグのバージョン1を使うかどうか
        bool tagV1Support;

        // コンストラクタ
        public Content(string filePath, TagFrameCharCode tfCharCode) {
            this.Clear();

            // ドライブ名のみを抜き取る
            String drvLetter = Path.GetPathRoot(filePath);

            // ファイルのロード前にファイル名、パス名を取得しておく
            SetFileNames(filePath);
            // Stored after Clear, which resets it to TFCC_LATIN1; the constructor without this
            // argument keeps that default.
            this.tfCharCode = tfCharCode;

            if(Load(drvLetter)) {
                ReadParams(drvLetter);
            }
        }

        // コンストラクタ
        public Content(string filePath) {
            this.Clear();

            // ドライブ名のみを抜き取る
            String drvLetter = Path.GetPathRoot(filePath);

            // ファイルのロード前にファイル名、パス名を取得しておく
            SetFileNames(filePath);

            if(Load(drvLetter)) {
                ReadParams(drvLetter);
            }
        }

        /// <summary>
        /// Creates an empty object; callers set pathName and fileName and then call Load or
        /// LoadByFullPath themselves.
        /// </summary>
        public Content() {
            this.Clear();
        }

        // コンストラクタ
        public Content(string fpath, string fname) {
            // Unlike the path-taking constructors, stores the given path and name as they are,
            // with no 8.3 conversion and no load.
            this.Clear();
            pathName = fpath;
            fileName = fname;
        }

        // デストラクタ
        private void Destruct() {
        }

        // 読み込みデータの初期化
        public void Clear() {
            id3Tag = null;

            masterID = 0xffff;
            fileFormatTblID = 0xffff;

            musicName = new DDJString.ByteString();
            artist = new DDJString.ByteString();
            album = new DDJString.ByteString();
            recYear = new DDJString.ByteString();
            comment = new DDJString.ByteString();
            trackNo = new DDJString.ByteString();
            musicGenre = new DDJString.ByteString();
            // bpm and recYearN start at their invalid markers, BPM_INVALID and -1; the ID3 reader
            // treats recYearN -1 together with an empty recYear as a missing year.
            bpm = (int)BPMEnum.BPM_INVALID;
            recYearN = -1;
            // Packs the ASCII characters '0', '1', '0', '0' from the high byte down, giving
            // 0x30313030.
            verInfo = ((byte)'0'<<24) | ((byte)'1'<<16) | ((byte)'0'<<8) | ((byte)'0');
            duration = 0;
            marks.Clear();


            fileName = "";
            pathName = "";

            fileNameOrg = "";
            pathNameOrg = "";

            mediaType = 0;
            tagType = 0;

            loaded = null;
            saved = null;
            loading = false;
            saving = false;
            loadingDrvLetter = "";
            savingDrvLetter = "";
            loadingResult = false;
            savingResult = false;

            mhInfo = null;

            contentTypeErrorCode = ContentTypeErrorEnum.CTE_NONE;

            tfCharCode = TagFrameCharCode.TFCC_LATIN1;      // これでは イベロアメリカのバグが出ない

            tagV1Support = true;
        }

        /// <summary>
        /// 指定されたドライブの内容が適切かの認識と（成功すればパラメータのセット）を行う
        /// </summary>
        /// <param name="drvLetter">ドライブレター</param>
        /// <returns>認識＆パラメータのセットに成功したらＴｒｕｅ、失敗したらＦａｌｓｅを返す</returns>
        public bool Load(string drvLetter) {
            // loading stays true for the whole call and is cleared in finally on success, failure
            // and exception alike.
            loading = true;
            try {
                // LoadState builds the full path from the drive letter and the stored names; only
                // on success does ReadParams copy tag values into the fields.
                if(LoadState(drvLetter)) {
                    ReadParams(drvLetter);
                    return true;
                }
            }
            catch(Exception ex) {
                // Every exception is logged here and turned into a false result, so it does not
                // reach the caller.
                WriteErrorLog(ex, "DDJContets.dll" + " [Content::Load]");
            }
            finally {
                loading = false;
            }

            return false;
        }

        /// <summary>
        /// 指定されたドライブの内容が適切かの認識と（成功すればパラメータのセット）を行う
        /// </summary>
        /// <param name="fullPath">ファイルのフルパス</param>
        /// <returns>認識＆パラメータのセットに成功したらＴｒｕｅ、失敗したらＦａｌｓｅを返す</returns>
        public bool LoadByFullPath(string fullPath) {
            loading = true;
            try {
                // Same flow as Load, but the complete path goes straight to LoadStateByFullPath
                // and ReadParamsByFullPath.
                if(LoadStateByFullPath(fullPath)) {
                    ReadParamsByFullPath(fullPath);
                    return true;
                }
            }
            catch(Exception ex) {
                WriteErrorLog(ex, "DDJContets.dll" + " [Content::Load]");
            }
            finally {
                loading = false;
            }

            return false;
        }

        /// <summary>
        /// スレッド化したLoad()、モードレスダイアログ用
        /// </summary>
        /// <param name="drvLetter"></param>
        public void LoadAsync(string drvLetter) {
            // The previous result is reset before the thread starts, and loading is set here so
            // IsLoding already reports true before the worker runs.
            loadingResult = false;

            loadingDrvLetter = drvLetter;
            loading = true;
            // Start() is called without an argument, so LoadAsyncDoWork receives null and passes
            // it on as the sender of loaded.
            Thread thread = new Thread(new ParameterizedThreadStart(LoadAsyncDoWork));
            thread.Start();
        }

        public bool IsLoding() {
            return loading;
        }

        public bool IsLodingResult() {
            return loadingResult;
        }

        /// <summary>
        /// ID3V2でファイルの保存
        /// </summary>
        /// <param name="drvLetter">保存先のドライブレター</param>
        /// <returns>保存に成功したかどうか（ｔｒｕｅ－成功、ｆａｌｓｅ－失敗）</returns>
        public bool Save(string drvLetter) {
            // All three names must be non-null, and the drive letter and file name non-empty;
            // otherwise false is returned without touching the file. An empty pathName is allowed.
            if(drvLetter != null && pathName != null && fileName != null) {
                if(drvLetter != "" && fileName != "") {
                    // Path.Combine drops the earlier parts when a later one is rooted, so when
                    // pathName came from SetFileNames with its own drive root, drvLetter only has
                    // to be non-empty.
                    string fullPath = Path.Combine(Path.Combine(drvLetter, pathName), fileName);
                    return SaveByFullPath(fullPath);
                }
            }

            return false;
        }

        /// <summary>
        /// スレッド化したSave()、モードレスダイアログ用
        /// </summary>
        /// <param name="drvLetter"></param>
        public void SaveAsync(string drvLetter) {
            // Mirrors LoadAsync: the result is reset and saving set before the thread starts, and
            // SaveAsyncDoWork passes a null sender to saved.
            savingResult = false;

            savingDrvLetter = drvLetter;
            saving = true;
            Thread thread = new Thread(new ParameterizedThreadStart(SaveAsyncDoWork));
            thread.Start();
        }

        public bool IsSaving() {
            return saving;
        }

        public bool IsSavingResult() {
            return savingResult;
        }

        /// <summary>
        /// Returns the drive root of filePath, fills shortName with the 8.3 file name and shortPath
        /// with the 8.3 form of its directory; returns an empty string when the path is empty, the
        /// file is missing or any step throws.
        /// </summary>
        public static string GetShortPath(string filePath, ref string shortPath, ref string shortName) {
            // errorCode is advanced before each step so the log shows how far the method got when
            // an exception was caught.
            int errorCode = 100;

            try {
                if(filePath == "") return "";

                errorCode = 101;
                if(!File.Exists(filePath)) {
                    DDJUtility.ApplicationLog.Trace.WriteLine("not exist path: " + filePath);
                    return "";
                }

                errorCode = 102;
                // ドライブ名のみを抜き取る
                String path = Path.GetPathRoot(filePath);
                errorCode = 103;

                // 8.3フォーマットを取得
                errorCode = 104;
                StringBuilder shorterPathName = new StringBuilder(1024);
                errorCode = 105;
                // If GetShortPathName writes nothing, the builder stays empty and shortName
                // becomes an empty string.
                Content.GetShortPathName(filePath, shorterPathName, (uint)shorterPathName.Capacity);
                errorCode = 106;
                shortName = Path.GetFileName(shorterPathName.ToString());
                errorCode = 107;

                shorterPathName = new StringBuilder(1024);
                errorCode = 108;
                string tmpPath = Path.GetDirectoryName(filePath);
                errorCode = 109;
                Content.GetShortPathName(tmpPath, shorterPathName, (uint)shorterPathName.Capacity);
                errorCode = 110;
                shortPath = shorterPathName.ToString();
                errorCode = 111;
                // Early returns leave the ref arguments as the caller passed them, though
                // shortName may already be set if a later step throws.
                return path;
            }
            catch(Exception ex) {
                DDJUtility.ApplicationLog.Trace.WriteLine("ExMsg: " + ex.Message);
                DDJUtility.ApplicationLog.Trace.WriteLine("errorCode: " + errorCode);
            }

            return "";
        }

        /// <summary>
        /// ファイル名の取得（８．３フォーマットを使用）
        /// </summary>
        /// <param name="filePath">ファイルパス</param>
        private void SetFileNames(string filePath) {
            // Empty or missing paths leave fileName and pathName unchanged, which right after
            // Clear means empty strings.
            if(filePath != "") {
                if(File.Exists(filePath)) {
                    // ８．３フォーマットを取得
                    StringBuilder shorterPathName = new StringBuilder(1024);
                    Content.GetShortPathName(filePath, shorterPathName, (uint)shorterPathName.Capacity);
                    fileName = Path.GetFileName(shorterPathName.ToString());

                    shorterPathName = new StringBuilder(1024);
                    Content.GetShortPathName(Path.GetDirectoryName(filePath), shorterPathName, (uint)shorterPathName.Capacity);
                    // For an absolute filePath the short directory keeps its drive root, so
                    // pathName is itself a rooted path.
                    pathName = shorterPathName.ToString();
                }
            }
        }

        public DDJString.ByteString MusicName {
            get { return musicName; }
            set { musicName = value; }
        }
        public DDJString.ByteString Artist {
            get { return artist; }
            set { artist = value; }
        }
        public DDJString.ByteString Album {
            get { return album; }
            set { album = value; }
        }
        public DDJString.ByteString MusicGenre {
            get { return musicGenre; }
            set { musicGenre = value; }
        }
        public DDJString.ByteString RecYear {
            get { return recYear; }
            set { recYear = value; }
        }
        public short RecYearN {
            get { return recYearN; }
            set {
                // -1 is always accepted; any other value outside RY_MIN..RY_MAX is stored as -1
                // instead of being rejected.
                if(value == -1) {
                    recYearN = -1;
                }
                else {
                    recYearN = (value >= (int)RecYearEnum.RY_MIN && value <= (int)RecYearEnum.RY_MAX) ? value : (short)-1;
                }
            }
        }
        /// <summary>
        /// Comment and TrackNo have no setters, so callers change them through the ByteString
        /// objects returned here.
        /// </summary>
        public DDJString.ByteString Comment {
            get { return comment; }
        }
        public DDJString.ByteString TrackNo {
            get { return trackNo; }
        }
        public int Bpm {
            get { return bpm; }
            set { bpm = value; }
        }
        public uint VerInfo {
            get { return verInfo; }
        }
        public uint Duration {
            get { return duration; }
            set { duration = value; }
        }

        /// <summary>
        /// マーク値を取得・設定する
        /// </summary>
        /// <param name="index">マーク番号( 0～29 )</param>
        /// <returns>マーク番号に対する値</returns>
        [System.Runtime.CompilerServices.IndexerName("Mark")]
        public long this[int index] {
            // index must lie in 0..GetMarkNum()-1 or List<long> throws
            // ArgumentOutOfRangeException; the setter replaces a mark and never adds one.
            get { return marks[index]; }
            set { marks[index] = value; }
        }

        public ContentTypeErrorEnum ContentTypeErrorCode {
            get { return contentTypeErrorCode; }
        }

        public TagFrameCharCode TFCharCode {
            get { return tfCharCode; }
            set { tfCharCode = value; }
        }

        public DDJSound.MusicHeaderInfo MHInfo {
            get { return mhInfo; }
        }

        public bool TagV1Support {
            get { return tagV1Support; }
            set { tagV1Support = value; }
        }

        // 'char'型をstringに変換する
        public string GetString(TagValue tv, DDJString.ByteString value) {
            // Decodes with Encoding.Default unless the content is ID3v2 with a loaded tag; then
            // the encoding comes from the character code that tag records for frame tv.
            if(value.IsNullOrEmpty()) {
                return "";
            }

            // TFCC_LATIN1（日本語、ヨーロッパ、南北アメリカがこれ）を指定するとバグる
            // タグ情報にTFCC_LATIN1情報があるときは、そのキャラコード情報を利用する
            Encoding encoding = Encoding.Default;
            if(tagType == DDJUtility.TagType.TID3_V2) {
                if(id3Tag != null) {
                    encoding = ID3FrameItem.GetEncByCharCode(id3Tag.GetCharCode(tv));
                }
            }

            // The encoding is written into the passed ByteString itself before decoding, so the
            // object keeps it after the call.
            value.Encoding = encoding;
            return value.GetString();
        }

        /// <summary>
        /// 'char'型をstringに変換する
        /// </summary>
        /// <param name="value">変換する文字列</param>
        /// <returns>変換後の文字列</returns>
        public static string GetString(DDJString.ByteString value) {
            if(value.IsNullOrEmpty() == false) {
                return value.GetString();
            }
            else {
                return "";
            }
        }

        /// <summary>
        /// 'char'型をstringに変換する
        /// マルチフォームコメント
        /// </summary>
        /// <param name="value">変換する文字列</param>
        /// <returns>変換後の文字列</returns>
        public static string GetStringMultiLine(DDJString.ByteString value) {
            // Returns null for an empty byte string, since outText only grows when a segment is
            // copied.
            string outText = null;

            if(value == null) {
                return "";
            }

            int len = 0;
            int jmp = 0;
            int jj;
            int n;
            byte[] inBuffp;


            jmp = len = 0;
            jj = 0;
            inBuffp = value.GetByteString();

            n = inBuffp.Length;

            // Splits the bytes at zero separators and appends the decoded pieces with nothing
            // between them: for 41 42 00 43 the pieces are bytes 0–1 and byte 3, giving "ABC".
            while(jj < n) {
                // A last byte that is not zero belongs to the text.
                if(inBuffp[jj] != 0 && jj == n - 1) len++;
                if((inBuffp[jj] == 0 || jj == n - 1) && len > 0) {
                    // 末尾のカットが失敗していたので修正 22.12.2011
                    byte[] wk = new byte[len];
                    Array.Copy(inBuffp, jmp, wk, 0, len);
                    outText += Encoding.Default.GetString(wk);
                    // jmp moves past the copied segment and its zero, so the next copy starts at
                    // the following byte: after bytes 0–1 and the zero at 2, jmp becomes 3.
                    jmp = len + jmp + 1;
                    len = 0;
                }
                else {
                    len++;
                }
                jj++;
                n = inBuffp.Length;
            }

            return outText;
        }

        /// <summary>
        /// stringをStringByte型へ変換する
        /// </summary>
        /// <param name="value">変換する文字列</param>
        /// <returns>変換後の文字列</returns>
        public static DDJString.ByteString GetBytes(string value) {
            DDJString.ByteString byteString = new DDJString.ByteString();
            byteString.SetString(value);

            return byteString;
        }

        public static UInt16 GetUInt16(DDJString.ByteString value, UInt16 defValue) {
            UInt16 ret = defValue;

            if(!value.IsNullOrEmpty()) {
                // TryParse sets its out value to 0 on failure, so defValue is restored explicitly;
                // parsing follows the current culture.
                if(!UInt16.TryParse(value.GetString(), out ret)) ret = defValue;
            }

            return ret;
        }

        public static double GetDouble(DDJString.ByteString value, double defValue) {
            double ret = defValue;

            if(!value.IsNullOrEmpty()) {
                // As in GetUInt16; for a double the current culture also decides the decimal
                // separator, so "1,5" and "1.5" parse differently between locales.
                if(!double.TryParse(value.GetString(), out ret)) ret = defValue;
            }

            return ret;
        }

        /// <summary>
        /// 指定されたドライブの内容が適切かの認識を行う
        /// </summary>
        /// <param name="drvLetter">ドライブレター</param>
        /// <returns>認識に成功したらＴｒｕｅ、失敗したらＦａｌｓｅを返す</returns>
        private bool LoadState(string drvLetter) {
            // 全体のパスを取得
            string fullPath = Path.Combine(drvLetter.TrimEnd('\0'), Path.Combine(pathName.TrimEnd('\0'), fileName.TrimEnd('\0')));

            // Trailing NUL characters are trimmed from each part first, so zero-padded names still
            // combine into a usable path.
            return LoadStateByFullPath(fullPath);
        }

        /// <summary>
        /// ID3ｖ1,2タグ情報の取得
        /// </summary>
        /// <returns>ｔｒｕｅ－成功　ｆａｌｓｅ－失敗</returns>
        private bool LoadID3(BinaryReader br) {
            ID3Tag id3Tag_ = new ID3Tag();
            // id3Tag is replaced before loading, so after a failed load it holds the new, unfilled
            // tag rather than the previous one.
            this.id3Tag = id3Tag_;

            return id3Tag_.Load(br);
        }

        /// <summary>
        /// ID3ｖ1,2タグ情報の取得
        /// </summary>
        /// <returns>ｔｒｕｅ－成功　ｆａｌｓｅ－失敗</returns>
        private bool LoadID3(string filePath) {
            bool ret = false;

            // A missing file returns false and leaves id3Tag as it was.
            if(File.Exists(filePath)) {
                ID3Tag id3Tag_ = new ID3Tag();
                id3Tag = id3Tag_;
                ret = id3Tag_.Load(filePath);
            }

            return ret;
        }

        /// <summary>
        /// RIFF情報の取得
        /// </summary>
        /// <returns>ｔｒｕｅ－成功　ｆａｌｓｅ－失敗</returns>
        private bool LoadRIFF(BinaryReader br) {
            // As in LoadID3, riffTag is replaced before the read; ReadParamsRIFF later
            // dereferences it, so it must be set first.
            RiffTag riff_ = new RiffTag();
            this.riffTag = riff_;
            return riff_.Load(br);
        }

        /// <summary>
        /// RIFF情報の取得
        /// </summary>
        /// <returns>ｔｒｕｅ－成功　ｆａｌｓｅ－失敗</returns>
        private bool LoadRIFF(string filePath) {
            bool ret = false;

            if(File.Exists(filePath)) {
                RiffTag riff_ = new RiffTag();
                riffTag = riff_;
                ret = riff_.Load(filePath);
            }

            return ret;
        }

        /// <summary>
        /// ID3V2オブジェクトからパラメーターを取得する
        /// </summary>
        private void ReadParamsID3(string drvLetter) {
            string fullPath = Path.Combine(drvLetter, Path.Combine(pathName, fileName));

            ReadParamsID3ByFullPath(fullPath);
        }

        /// <summary>
        /// ID3V2オブジェクトからパラメーターを取得する
        /// </summary>
        private void ReadParamsID3ByFullPath(string fullPath) {
            bool loadFromV1;

            ushort genreIndex;

            if(id3Tag != null) {
                // loadFromV1 tells each getter whether the loaded tag is version 1.
                loadFromV1 = id3Tag.GetMajorVer() == 1;
                GetMusicName(loadFromV1);
                GetArtist(loadFromV1);
                GetAlbum(loadFromV1);
                GetMusicGenre(loadFromV1);
                GetRecYear(loadFromV1);
                GetBPM();
                GetMark();

                // The v1 fallback runs only when some field is still empty; the year counts as
                // empty only when both the text and the numeric year are unset.
                if(musicName.IsNullOrEmpty() || artist.IsNullOrEmpty() || album.IsNullOrEmpty() ||
                    musicGenre.IsNullOrEmpty() || (recYear.IsNullOrEmpty() && recYearN == -1)) {
                    // Only a v2 tag, and only while tagV1Support is true, triggers a second read
                    // of the file for an ID3v1 tag.
                    if(id3Tag.GetMajorVer() == 2 && tagV1Support) {
                        FileInfo fileInfo = new FileInfo(fullPath);
                        if(fileInfo.Exists) {
                            ID3Tag id3V1 = new ID3Tag();
                            if(id3V1.LoadV1(fileInfo.FullName)) {
                                if(musicName.IsNullOrEmpty() && !id3V1.GetData(TagValue.TAG_TITLE).IsNullOrEmpty()) {
                                    DDJString.ByteString bwk = id3V1.GetData(TagValue.TAG_TITLE);
                                    // Each missing value is copied from the v1 tag into id3Tag and
                                    // the field is refreshed from it with loadFromV1 true; fields
                                    // that already have values are left alone.
                                    id3Tag.SetData(TagValue.TAG_TITLE, bwk);
                                    GetMusicName(true);
                                }
                                if(artist.IsNullOrEmpty() && !id3V1.GetData(TagValue.TAG_ARTIST).IsNullOrEmpty()) {
                                    DDJString.ByteString bwk = id3V1.GetData(TagValue.TAG_ARTIST);
                                    id3Tag.SetData(TagValue.TAG_ARTIST, bwk);
                                    GetArtist(true);
                                }
                                if(album.IsNullOrEmpty() && !id3V1.GetData(TagValue.TAG_ALBUM).IsNullOrEmpty()) {
                                    DDJString.ByteString bwk = id3V1.GetData(TagValue.TAG_ALBUM);
                                    id3Tag.SetData(TagValue.TAG_ALBUM, bwk);
                                    GetAlbum(true);
                                }
                                if(musicGenre.IsNullOrEmpty() && !id3V1.GetData(TagValue.TAG_GENRE).IsNullOrEmpty()) {
                                    // The v1 genre is one byte used as an index into
                                    // GenreTable.names, and an index above Max leaves the genre
                                    // empty. Unlike the other fields, the name goes straight into
                                    // musicGenre and id3Tag is not updated.
                                    genreIndex = id3V1.GetData(TagValue.TAG_GENRE).GetByteString()[0];
                                    if(genreIndex < DDJUtility.GenreTable.Max + 1) {
                                        DDJString.ByteString bwk = id3V1.GetData(TagValue.TAG_GENRE);
                                        musicGenre.Encoding = bwk.Encoding;
                                        musicGenre.SetString(DDJUtility.GenreTable.names[genreIndex]);
                                    }
                                }
                                if((recYear.IsNullOrEmpty() && recYearN == -1) && !id3V1.GetData(TagValue.TAG_YEAR).IsNullOrEmpty()) {
                                    DDJString.ByteString bwk = id3V1.GetData(TagValue.TAG_YEAR);
                                    id3Tag.SetData(TagValue.TAG_YEAR, bwk);
                                    GetRecYear(true);
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// id3Tag情報をContentクラスへそれぞれに傾向する
        /// </summary>
        private void ReadParamsRIFF() {
            bool loadFromV1;

            // Reads from riffTag.id3Tag, so LoadRIFF must have set riffTag; this path has no ID3v1
            // fallback.
            if(riffTag.id3Tag != null) {
                loadFromV1 = riffTag.id3Tag.GetMajorVer() == 1;
                GetMusicName(loadFromV1);
                GetArtist(loadFromV1);
                GetAlbum(loadFromV1);
                GetMusicGenre(loadFromV1);
                GetRecYear(loadFromV1);
                GetBPM();
                GetMark();
            }
        }

        /// <summary>
        /// 非同期ロードのためのスレッド
        /// </summary>
        private void LoadAsyncDoWork(Object obj) {
            // Load's finally block clears loading before loadingResult is assigned here, and
            // loaded is raised only after both.
            loadingResult = Load(loadingDrvLetter);

            if(loaded != null) {
                loaded(obj, new EventArgs());
            }
        }

        /// <summary>
        /// 名前の設定
        /// </summary>
        private void WriteParamsID3() {
            // Without a tag, a new one is made with CreateTag(2, 3, 0) and tagType becomes
            // TID3_V2.
            if(id3Tag == null) {
                id3Tag = new ID3Tag();
                id3Tag.CreateTag(2, 3, 0);

                tagType = DDJUtility.TagType.TID3_V2;
            }

            if(id3Tag != null) {
                // A version-1 tag is upgraded before any setter writes into it.
                if(id3Tag.GetMajorVer() == 1) {
                    // TablTagをＩＤ３Ｖ２にコンバートする場合
                    UpgradeID3v1Tov2(3, 0);
                }
            }

            SetMusicName();
            SetArtist();
            SetAlbum();
            SetMusicGenre();
            SetRecYear();
            SetBPM();
            SetVerInfo();
            SetMark();
            DeleteTLen();             // 必要のないタグを削除
        }

        /// <summary>
        /// 名前の設定
        /// </summary>
        private void WriteParamsRIFF() {
            // Same steps as WriteParamsID3 but on the tag inside the RIFF data; riffTag must be
            // non-null, and a newly made tag sets tagType to TRIFF.
            if(riffTag.id3Tag == null) {
                riffTag.id3Tag = new ID3Tag();
                riffTag.id3Tag.CreateTag(2, 3, 0);

                tagType = DDJUtility.TagType.TRIFF;
            }

            if(riffTag.id3Tag != null) {
                if(riffTag.id3Tag.GetMajorVer() == 1) {
                    // TablTagをＩＤ３Ｖ２にコンバートする場合
                    UpgradeID3v1Tov2(3, 0);
                }
            }

            SetMusicName();
            SetArtist();
            SetAlbum();
            SetMusicGenre();
            SetRecYear();
            SetBPM();
            SetVerInfo();
            SetMark();
            DeleteTLen();             // 必要のないタグを削除
        }

        /// <summary>
        /// 非同期セーブのためのスレッド
        /// </summary>
        private void SaveAsyncDoWork(Object obj) {
            // savingResult is assigned before saved is raised, so handlers can read
            // IsSavingResult.
            savingResult = Save(savingDrvLetter);

            if(saved != null) {
                saved(obj, new EventArgs());
            }
        }

        /// <summary>
        /// トラック番号の取得
        /// </summary>
        /// <param name="loadFromV1">ＩＤ３Ｖ２ではなくＩＤ３Ｖ１から読み込むかどうか</param>
        void GetTrackNo(bool loadFromV1) {
            // 読み飛ばす
        }

        /// <summary>
        /// コメントの取得（コメントはMusicName，Artist等とは扱いや
        /// データの構造が異なるので、分けています）
        /// </summary>
        /// <param name="loadFromV1">ＩＤ３Ｖ１から読み込むかどうか</param>
        void GetComment(bool loadFromV1) {
            // 読み飛ばす
        }

        /// <summary>
        /// マーク数を取得する
        /// </summary>
        /// <returns>マーク数</returns>
        public int GetMarkNum() {
            return marks.Count;
        }

        /// <summary>
        /// マークを登録する
        /// </summary>
        /// <param name="value">入る数値</param>
        public void AddMark(long value) {
            // A mark past the 30th is dropped silently; the caller gets no signal.
            if(marks.Count < 30) {
                try {
                    marks.Add(value);
                }
                catch(Exception ex) {
                    System.Diagnostics.Debug.WriteLine(ex.Message);
                }
            }
        }

        /// <summary>
        /// マークを挿入する
        /// </summary>
        /// <param name="value">マーク値</param>
        /// <param name="index">挿入地点</param>
        public void InsertMark(long value, int index) {
            // index must already hold a mark, so InsertMark cannot append at the end (AddMark does
            // that); out-of-range indexes and a full list are ignored without error.
            if(marks.Count < 30 && index < marks.Count && index >= 0) {
                try {
                    marks.Insert(index, value);
                }
                catch(Exception ex) {
                    System.Diagnostics.Debug.WriteLine(ex.Message);
                }
            }
        }

        /// <summary>
        /// マークを取り除く
        /// </summary>
        /// <param name="index">マーク番号( 0～29 )</param>
        public void RemoveMark(int index) {
            if(index < marks.Count && index >= 0) {
                try {
                    marks.RemoveAt(index);
                }
                catch(Exception ex) {
                    System.Diagnostics.Debug.WriteLine(ex.Message);
                }
            }
        }

        /// <summary>
        /// マークを全て取り除く
        /// </summary>
        public void ClearMark() {
            marks.Clear();
        }

        // destructor

        protected virtual void Dispose([System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]bool disposing) {
        }

        /// <summary>
        /// Dispose(bool) is empty, so this only suppresses finalization; the tags and handlers stay
        /// referenced.
        /// </summary>
        public void Dispose() {
            this.Dispose(true);
            GC.SuppressFinalize(this);
        }

    }

}
