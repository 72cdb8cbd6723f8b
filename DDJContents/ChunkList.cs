/*
 * A List of ChunkItem that adds IDisposable; Dispose(bool) is empty, so disposing the list neither
 * disposes nor removes its items and only suppresses finalization.
 */
using System;
using System.Collections.Generic;
using System.Reflection;

namespace DDJContents {
    /// <summary>
    /// チャンクリストクラス
    /// </summary>
    [System.Reflection.DefaultMember("Item")]

    public class ChunkList : List<ChunkItem>, IDisposable {

        // destructor
        private void Destruct() {
        }

        public ChunkList() {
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
