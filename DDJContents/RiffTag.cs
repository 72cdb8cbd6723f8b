/*
 * Finds an ID3 tag inside a RIFF file. Load checks the 12-byte file header, then walks the chunk
 * headers, skipping each data block, until it meets the chunk whose ID is "ID32". There it hands
 * the reader to a new ID3Tag, stores it in id3Tag and records in tag whether that load succeeded.
 * Content reads and writes its fields through id3Tag.
 */
using System;
using System.IO;

namespace DDJContents {
    public partial class RiffTag : IDisposable {
        private ChunkList chunkList;
        public ID3Tag id3Tag;
        public bool tag;

        // destructor
        private void Destruct() {
        }

        public RiffTag() {
            chunkList = null;
            id3Tag = null;
            tag = false;
        }

        /// <summary>
        /// riffタグデータの読み込み
        /// </summary>
        /// <param name="filePath">読み込むファイル</param>
        public bool Load(string filePath) {
            FileStream fs;

            // File.OpenRead sits outside the try, so a missing or locked file throws to the
            // caller; once open, the stream is closed in finally on every path.
            fs = File.OpenRead(filePath);
            BinaryReader br = new BinaryReader(fs);

            try {
                return Load(br);
            }
            catch(Exception ex) {
                WriteErrorLog(ex, "DDJContets.dll" + " [RiffTag::Load]");
            }
            finally {
                fs.Close();
            }

            return false;
        }

        /// <summary>
        /// Riffidタグデーターの取得
        /// </summary>
        /// <param name="br">バイナリリーダー</param>
        /// <returns>読み込み成功の判定値：成功－ｔｒｕｅ　失敗－ｆａｌｓｅ</returns>
        public bool Load(BinaryReader br) {
            byte[] sizeBytes;

            if(br == null) return false;
            // A shorter stream cannot hold the 12-byte header; of that header, bytes 0–3 and 8–11
            // are compared and the size in bytes 4–7 is not checked.
            if(br.BaseStream.Length < 12) return false;

            // Signatureの読み込み
            byte[] signature = br.ReadBytes(12);

            //riffのサイン "RIFF"
            if(signature[0] != 0x52
                || signature[1] != 0x49
                || signature[2] != 0x46
                || signature[3] != 0x46
                || signature[8] != 0x57
                || signature[9] != 0x41
                || signature[10] != 0x56
                || signature[11] != 0x45) {
                return false;
            }

            // ファイルポインタがファイル終端に達してない限り
            // チャンクリストを読む
            if(br.BaseStream.Position < br.BaseStream.Length) {
                do {
                    // チャンクIDの判別(4byte)
                    if(br.BaseStream.Length - br.BaseStream.Position >= 8) {
                        byte[] chunkID = br.ReadBytes(4);

                        //チャンクチャンクデータサイズ(4byte)
                        sizeBytes = br.ReadBytes(4);

                        // Packed high byte first and passed through Endian.Convert, as in
                        // ChunkItem.ReadChunk.
                        uint dataSize = (uint)((((sizeBytes[0] << 8) + sizeBytes[1]) << 8) + sizeBytes[2]) << 8;
                        dataSize += sizeBytes[3];
                        dataSize = DDJUtility.Endian.Convert(dataSize);

                        if(chunkID[0] == 'I' && chunkID[1] == 'D' && chunkID[2] == '3' && chunkID[3] == '2') {
                            ReadID3Tag(br);
                            // Returns true once the chunk is found, even if the ID3 load failed;
                            // the tag field tells the two apart.
                            return true;
                        }
                        else {
                            // RIFF pads odd-sized data with one byte, so a size of 5 skips 6
                            // bytes.
                            br.BaseStream.Position += dataSize + (dataSize & 1);       // データ部を読み飛ばす
                        }
                    }
                    else {
                        // Fewer than 8 bytes cannot hold another header, so the walk stops and
                        // Load returns false.
                        break;
                    }
                } while(br.BaseStream.Position < br.BaseStream.Length);
            }

            return false;
        }


        /// <summary>
        /// id3データーの取得
        /// </summary>
        private void ReadID3Tag(BinaryReader binaryReader) {
            ID3Tag id3Tag = new ID3Tag();
            // id3Tag is replaced before loading, so it holds the new object even when the load
            // fails.
            this.id3Tag = id3Tag;
            this.tag = id3Tag.Load(binaryReader);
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
