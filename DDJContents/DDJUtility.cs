/*
 * Shared helpers for the contents library: enums for the media type and tag container, byte-order
 * swapping, a timestamped append-only log file in the temp folder, the ID3v1 genre name table
 * indexed by genre number, and XML saving and loading of a settings object. The classes share no
 * state. The log serializes its writers with a static lock, and Config keeps one object and one
 * file path per instance.
 */
using System;
using System.IO;
using System.Xml.Serialization;

namespace DDJUtility {
    /// <summary>
    /// コンテンツの種類
    /// </summary>
    public enum MediaType {
        MNONE = 0,
        MMP3,
        MWAVE
    }

    /// <summary>
    /// タグの入れ物の種類（MP3先頭のID3v2 / WAVEのRIFF "ID32"チャンク）
    /// </summary>
    public enum TagType {
        TNONE = 0,
        TID3_V2,
        TRIFF
    }

    /// <summary>
    /// バイトオーダーの入れ替え
    /// </summary>
    public class Endian {
        public static uint Convert(uint value) {
            // Reverses the four bytes: 0x11223344 becomes 0x44332211.
            return (value >> 24) | ((value >> 8) & 0xff00) | ((value << 8) & 0xff0000) | (value << 24);
        }

        public static ushort Convert(ushort value) {
            // The shifts promote to int and the cast keeps the low 16 bits: 0x1234 becomes 0x3412.
            return (ushort)((value >> 8) | (value << 8));
        }
    }

    /// <summary>
    /// アプリケーションログ（一時フォルダの DDJContents.log に追記する）
    /// </summary>
    public class ApplicationLog {
        /// <summary>
        /// The path is fixed once per process, from the temp folder.
        /// </summary>
        public static readonly string FilePath = Path.Combine(Path.GetTempPath(), "DDJContents.log");

        public static class Trace {
            private static readonly object lockObj = new object();

            public static void WriteLine(string message) {
                try {
                    // The lock keeps lines from different threads in this process from
                    // interleaving.
                    lock(lockObj) {
                        File.AppendAllText(FilePath, DateTime.Now.ToString("yyyy/MM/dd HH:mm:ss ") + message + Environment.NewLine);
                    }
                }
                catch(Exception ex) {
                    // A failed write is only reported to debug output; the log line itself is
                    // lost.
                    System.Diagnostics.Debug.WriteLine(ex.Message);
                }
            }
        }
    }

    /// <summary>
    /// ID3v1のジャンル番号と名前
    /// </summary>
    public class GenreTable {
        /// <summary>
        /// Max is the last valid index of names, which holds 148 entries counted from 0.
        /// </summary>
        public const int Max = 147;

        public static readonly string[] names = {
            "Blues", "Classic Rock", "Country", "Dance", "Disco", "Funk", "Grunge", "Hip-Hop",
            "Jazz", "Metal", "New Age", "Oldies", "Other", "Pop", "R&B", "Rap",
            "Reggae", "Rock", "Techno", "Industrial", "Alternative", "Ska", "Death Metal", "Pranks",
            "Soundtrack", "Euro-Techno", "Ambient", "Trip-Hop", "Vocal", "Jazz+Funk", "Fusion", "Trance",
            "Classical", "Instrumental", "Acid", "House", "Game", "Sound Clip", "Gospel", "Noise",
            "AlternRock", "Bass", "Soul", "Punk", "Space", "Meditative", "Instrumental Pop", "Instrumental Rock",
            "Ethnic", "Gothic", "Darkwave", "Techno-Industrial", "Electronic", "Pop-Folk", "Eurodance", "Dream",
            "Southern Rock", "Comedy", "Cult", "Gangsta", "Top 40", "Christian Rap", "Pop/Funk", "Jungle",
            "Native American", "Cabaret", "New Wave", "Psychadelic", "Rave", "Showtunes", "Trailer", "Lo-Fi",
            "Tribal", "Acid Punk", "Acid Jazz", "Polka", "Retro", "Musical", "Rock & Roll", "Hard Rock",
            "Folk", "Folk-Rock", "National Folk", "Swing", "Fast Fusion", "Bebob", "Latin", "Revival",
            "Celtic", "Bluegrass", "Avantgarde", "Gothic Rock", "Progressive Rock", "Psychedelic Rock", "Symphonic Rock", "Slow Rock",
            "Big Band", "Chorus", "Easy Listening", "Acoustic", "Humour", "Speech", "Chanson", "Opera",
            "Chamber Music", "Sonata", "Symphony", "Booty Bass", "Primus", "Porn Groove", "Satire", "Slow Jam",
            "Club", "Tango", "Samba", "Folklore", "Ballad", "Power Ballad", "Rhythmic Soul", "Freestyle",
            "Duet", "Punk Rock", "Drum Solo", "A capella", "Euro-House", "Dance Hall", "Goa", "Drum & Bass",
            "Club-House", "Hardcore", "Terror", "Indie", "BritPop", "Afro-Punk", "Polsk Punk", "Beat",
            "Christian Gangsta Rap", "Heavy Metal", "Black Metal", "Crossover", "Contemporary Christian", "Christian Rock", "Merengue", "Salsa",
            "Thrash Metal", "Anime", "JPop", "Synthpop"
        };
    }

    /// <summary>
    /// 設定ファイル（configParams をXMLで保存・復元する）
    /// 相対パスは実行ファイルのフォルダからとする
    /// </summary>
    public class Config {
        public object configParams;
        private string filePath;

        public Config(string fileName) {
            // Path.Combine returns fileName unchanged when it is rooted, so absolute paths are
            // kept.
            filePath = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, fileName);
        }

        // 設定ファイルが無ければ例外になる（呼び出し側で捕まえる）
        public void Load(Type type) {
            using(FileStream fs = File.OpenRead(filePath)) {
                // Deserializes as the given type and replaces configParams with the result.
                configParams = new XmlSerializer(type).Deserialize(fs);
            }
        }

        public void Save() {
            using(FileStream fs = File.Create(filePath)) {
                // Serializes by the object's runtime type, so Save needs configParams set first,
                // either by Load or by assignment.
                new XmlSerializer(configParams.GetType()).Serialize(fs, configParams);
            }
        }
    }
}
