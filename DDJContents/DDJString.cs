/*
 * Holds tag text as raw bytes plus the encoding used to turn them into and out of strings. The
 * encoding is Encoding.Default until it is set, and TrimEnd carries it over to the copy it
 * returns.
 */
using System;
using System.Text;

namespace DDJString {
    /// <summary>
    /// タグの文字列（生のバイト列と、その文字コード）
    /// </summary>
    public class ByteString : IDisposable {
        private byte[] data;
        private Encoding encoding;

        public ByteString() {
            data = new byte[0];
            encoding = Encoding.Default;
        }

        public ByteString(byte[] value) : this() {
            SetString(value);
        }

        public Encoding Encoding {
            get { return encoding; }
            set { encoding = value; }
        }

        public void SetString(byte[] value) {
            // The array is copied, so later changes by the caller don't reach this string.
            data = (value != null) ? (byte[])value.Clone() : new byte[0];
        }

        public void SetString(string value) {
            data = encoding.GetBytes(value ?? "");
        }

        public byte[] GetByteString() {
            // Returns the stored array itself, not a copy, so writes to it change this string.
            return data;
        }

        public int GetLength() {
            return data.Length;
        }

        // 終端のNULは文字列に含めない
        public string GetString() {
            return encoding.GetString(data).TrimEnd('\0');
        }

        // NULだけのバイト列も空とみなす（Ｃの文字列と同じ）
        public bool IsNullOrEmpty() {
            // TrueForAll is true on an empty array, so empty data and all-zero data both count as
            // empty.
            return Array.TrueForAll(data, b => b == 0);
        }

        /// <summary>
        /// 末尾にある指定バイトを取り除いたものを返す
        /// </summary>
        public ByteString TrimEnd(byte trimByte) {
            int len = data.Length;
            while(len > 0 && data[len - 1] == trimByte) {
                len--;
            }
            byte[] wk = new byte[len];
            Array.Copy(data, wk, len);

            ByteString ret = new ByteString(wk);
            ret.encoding = encoding;
            return ret;
        }

        /// <summary>
        /// Dispose only empties the data; the object stays usable afterwards.
        /// </summary>
        public void Dispose() {
            data = new byte[0];
        }
    }
}
