/*
 * Wraps one native CDxSound object in a managed, disposable class. The constructor allocates and
 * constructs the native object. Open, Close and IsOpened forward to native calls on it, and
 * Dispose destructs and frees it. Each forwarding method checks the pointer first, so on a null
 * pointer it returns false without calling native code.
 */
using System;
using System.Runtime.InteropServices;

namespace AudioDeviceIO
{
    /// <summary>
    /// 音声データのデバイス出力を行うクラスです。
    /// </summary>
    public class AudioDeviceWriter : IDisposable
    {
        /// <summary>
        /// Null until construction succeeds, and set back to null after the object is freed.
        /// </summary>
        private unsafe CDxSound* dxSound;
        /// <summary>
        /// 出力インスタンスのコンストラクター
        /// </summary>
        public unsafe AudioDeviceWriter() {
            this.dxSound = (CDxSound*)0;
            // Allocates 4 bytes of raw native memory; the native constructor runs on it only when
            // the allocation is non-null.
            CDxSound* memory = (CDxSound*) Module1.@new(4U);
            bool completed = false;
            CDxSound* constructed;
            try {
                if ((IntPtr) memory != IntPtr.Zero) {
                    constructed = Module1.CDxSoundConstruct(memory);
                    completed = true;
                } else {
                    // A null allocation leaves the field null, so Open, Close and IsOpened then
                    // all return false.
                    constructed = (CDxSound*) 0;
                    completed = true;
                }
            } finally {
                // If the call above throws, completed stays false and the raw allocation is freed here
                // before the exception leaves the constructor.
                if (!completed)
                    Module1.delete((void*) memory);
            }
            this.dxSound = constructed;
        }

        /// <summary>
        /// 解放
        /// </summary>
        private unsafe void ReleaseDxSound(){
            CDxSound* cdxsoundPtr = this.dxSound;
            if ((IntPtr) cdxsoundPtr == IntPtr.Zero)
                return;
            Module1.CDxSoundDestruct(cdxsoundPtr);
            Module1.delete((void*) cdxsoundPtr);
            this.dxSound = (CDxSound*)0;
        }

        /// <summary>
        /// デバイスを開く
        /// </summary>
        [return: MarshalAs(UnmanagedType.U1)]
        public unsafe bool Open(int _msec, int _hWnd, uint _samplesPerSec){
            // The second native argument is always 0; _msec, _hWnd and _samplesPerSec are passed
            // through unchanged.
            return (IntPtr) this.dxSound != IntPtr.Zero && Module1.CDxSoundOpen(this.dxSound, 0, _msec, _hWnd, _samplesPerSec);
        }

        /// <summary>
        /// デバイスを閉じる
        /// </summary>
        [return: MarshalAs(UnmanagedType.U1)]
        public unsafe bool Close(){
            return (IntPtr) this.dxSound != IntPtr.Zero && Module1.CDxSoundClose(this.dxSound);
        }

        /// <summary>
        /// デバイスを開いているか？
        /// </summary>
        [return: MarshalAs(UnmanagedType.U1)]
        public unsafe bool IsOpened(){
            return (IntPtr) this.dxSound != IntPtr.Zero && Module1.CDxSoundIsOpened(this.dxSound);
        }

        protected unsafe virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing){
            if (disposing) {
                CDxSound* cdxsoundPtr = this.dxSound;
                if ((IntPtr) cdxsoundPtr == IntPtr.Zero)
                    return;
                // Destruct runs before delete, while the memory is still valid; clearing the
                // pointer afterwards makes a repeated Dispose return early.
                Module1.CDxSoundDestruct(cdxsoundPtr);
                Module1.delete((void*) cdxsoundPtr);
                this.dxSound = (CDxSound*)0;
            }
        }


        public void Dispose(){
            this.Dispose(true);
            GC.SuppressFinalize(this);
        }
    }
}
