/*
 * Reads and writes one RIFF-style chunk: a 4-byte ID, a 4-byte size and a data block, with the
 * first four data bytes also kept as a form type. ReadChunk parses the header and leaves the
 * stream just past it. ReadChunkData builds on it to also fill data, and WriteChunk emits ID, size
 * and data from the public fields, so a caller that edits data must keep size in step.
 */
using System;
using System.IO;

namespace DDJContents {
    /// <summary>
    /// チャンククラス
    /// </summary>
    public class ChunkItem : IDisposable {
        /// <summary>
        /// chunkID starts as a new 4-byte array while data and type start null; only ReadChunk,
        /// ReadChunkData or the caller replace them.
        /// </summary>
        public byte[] chunkID;
        public uint size;
        public byte[] data;
        public byte[] type;

        // destructor
        private void Destruct() {
        }

        public ChunkItem() {
            chunkID = new byte[4];
            size = 0;
            data = null;
            type = null;
        }

        /// <summary>
        /// チャンクデータの読み込み（データは読み込まない）
        /// </summary>
        /// <param name="br">バイナリリーダー</param>
        public void ReadChunk(BinaryReader br) {
            uint chunkSize;

            if(br != null) {
                if(br.BaseStream.Length - br.BaseStream.Position >= 8) {
                    chunkID = br.ReadBytes(4);

                    uint dataSize;
                    byte[] sizeBytes = br.ReadBytes(4);
                    // The four size bytes are packed high byte first and then passed through
                    // Endian.Convert; for bytes 00 00 01 00 the packed value is 256 before
                    // conversion.
                    dataSize = (uint)((((sizeBytes[0] << 8) + sizeBytes[1]) << 8) + sizeBytes[2]) << 8;
                    dataSize += sizeBytes[3];

                    chunkSize = DDJUtility.Endian.Convert(dataSize);
                    size = chunkSize;

                    // The form type is peeked and the stream stepped back, so ReadChunkData reads
                    // those same four bytes again as the start of data.
                    if(chunkSize >= 4) {
                        type = br.ReadBytes(4);

                        // FormタイプはチャンクデータのＩＤ＋サイズ＋Formタイプで
                        // １つのデータなので、位置をＦｏｒｍタイプチャンクの
                        // サイズの先頭に持っていく
                        br.BaseStream.Position -= 4;
                    }
                }
            }
        }

        /// <summary>
        /// チャンクデータの読み込み(データ部も読み込む）
        /// </summary>
        /// <param name="br">バイナリリーダー</param>
        public void ReadChunkData(BinaryReader br) {
            if(br != null) {
                if(br.BaseStream.Length - br.BaseStream.Position >= 8) {
                    ReadChunk(br);
                    if(size != 0) {
                        uint dataSize = size;
                        // If fewer than size bytes remain, data keeps its previous value, which is
                        // null for a fresh item.
                        if(br.BaseStream.Length - br.BaseStream.Position >= dataSize) {
                            data = br.ReadBytes((int)dataSize);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// チャンクデータの書き込み
        /// </summary>
        /// <param name="bw">バイナリライター</param>
        public void WriteChunk(BinaryWriter bw) {
            if(chunkID != null) {
                bw.Write(chunkID);
                uint dataLength;
                if(data != null) {
                    DDJUtility.Endian.Convert(size);
                }

                // The length written is size only when data is present, otherwise 0; BinaryWriter
                // writes this uint little-endian.
                if(data != null) {
                    dataLength = size;
                }
                else {
                    dataLength = 0;
                }

                bw.Write(dataLength);
                if(size != 0) {
                    if(data != null) {
                        bw.Write(data);
                    }
                }
            }
        }

        // destructor

        protected virtual void Dispose([System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]bool disposing) {
        }

        public void Dispose() {
            this.Dispose(true);
            GC.SuppressFinalize(this);
        }

    }

}
