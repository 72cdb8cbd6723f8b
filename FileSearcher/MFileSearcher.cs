/*
 * Wraps a native file searcher object behind a disposable managed API, passing rule setup,
 * waiting, aborting, liveness checks and result reads on to it. Every method first reads the
 * shared searcher field and returns null, -1 or false once Dispose has cleared it, so calls after
 * disposal fail softly instead of throwing. Rules go in as fixed 260-character buffers, and
 * results come back as fresh string arrays copied from the native object's lists.
 */
using System;
using System.Runtime.InteropServices;
using System.Collections.Generic;

namespace FileSearcher
{

    public class MFileSearcher : System.IDisposable
    {

        public MFileSearcher()
        {
            searcher = new FileSearcher_native.NFileSearcher();
        }

        /// <summary>
        /// Does the same cleanup as Dispose(true): calls Cleanup once, then clears the field so
        /// later calls see a disposed wrapper.
        /// </summary>
        private void internalDispose()
        {
            FileSearcher_native.NFileSearcher searcher =
                this.searcher;
            if (searcher != null)
            {
                searcher.Cleanup();
                this.searcher = null;
            }
        }

        public string[] GetRule(int _type)
        {
            FileSearcher_native.NFileSearcher searcher =
                this.searcher;
            if (searcher == null)
            {
                return null;
            }
            // A count of zero and a disposed wrapper both give null, so callers can't tell them
            // apart from this method alone; GetRuleCount returns -1 for the disposed case.
            int ruleCount = searcher.GetRuleCount(_type);
            if (ruleCount == 0)
            {
                return null;
            }
            List<string> list = new List<string>();
            for (int i = 0; i < ruleCount; i++)
            {
                list.Add(this.searcher.GetRule(i, _type));
            }
            return list.ToArray();
        }

        public int GetRuleCount(int _type)
        {
            FileSearcher_native.NFileSearcher searcher =
                this.searcher;
            int result;
            if (searcher != null)
            {
                result = searcher.GetRuleCount(_type);
            }
            else
            {
                result = -1;
            }
            return result;
        }

        /// <summary>
        /// Returns -1 when disposed or when the array is empty; otherwise returns whatever the
        /// native SetRule returns.
        /// </summary>
        public int SetRule(string[] _rule, int _type)
        {
            if (this.searcher == null)
            {
                return -1;
            }
            int length = _rule.Length;
            if (length == 0)
            {
                return -1;
            }
            // Each rule gets its own zero-filled 260-char buffer, and at most 259 characters are
            // copied in. So a 300-char rule keeps its first 259 characters with index 259 left as
            // '\0', and a 10-char rule fills indices 0 to 9 with the rest still '\0'. A null entry
            // stays an all-'\0' buffer but still counts toward length.
            char[][] buffers = new char[length][];
            for (int i = 0; i < _rule.Length; i++)
            {
                buffers[i] = new char[260];
            }
            for (int j = 0; j < _rule.Length; j++)
            {
                if (_rule[j] != null)
                {
                    _rule[j].CopyTo(0, buffers[j], 0, Math.Min(_rule[j].Length, 259));
                }
            }
            int result = this.searcher.SetRule(buffers, length, _type);
            return result;
        }

        public int WaitForEnumFile()
        {
            FileSearcher_native.NFileSearcher searcher =
                this.searcher;
            int result;
            if (searcher != null)
            {
                result = searcher.WaitForEnumFile();
            }
            else
            {
                result = -1;
            }
            return result;
        }

        /// <summary>
        /// Only sets the native abort flag to 1 and returns at once; use WaitForEnumFile or
        /// IsEnumFileAlive to learn when enumeration has stopped.
        /// </summary>
        public void AbortEnumFile()
        {
            FileSearcher_native.NFileSearcher searcher =
                this.searcher;
            if (searcher != null)
            {
                searcher.abort = 1;
            }
        }

        [return: MarshalAs(UnmanagedType.U1)]
        public bool IsEnumFileAlive()
        {
            FileSearcher_native.NFileSearcher searcher =
                this.searcher;
            bool result;
            if (searcher != null)
            {
                result = searcher.IsEnumFileAlive();
            }
            else
            {
                result = false;
            }
            return result;
        }

        public string[] GetFileList()
        {
            FileSearcher_native.NFileSearcher searcher =
                this.searcher;
            if (searcher == null)
            {
                return null;
            }
            // Copies the native list into a new array, so changes the caller makes don't reach the
            // searcher's own list. A null list gives null and an empty list gives an empty array.
            List<string> files = searcher.fileList;
            if (files == null)
            {
                return null;
            }
            List<string> list = new List<string>();
            for (int i = 0; i < files.Count; i++)
            {
                list.Add(files[i]);
            }
            return list.ToArray();
        }

        public string[] GetDirectoryList()
        {
            FileSearcher_native.NFileSearcher searcher =
                this.searcher;
            if (searcher == null)
            {
                return null;
            }
            // Same copy-out pattern as GetFileList, applied to the directory results.
            List<string> directories = searcher.directoryList;
            if (directories == null)
            {
                return null;
            }
            List<string> list = new List<string>();
            for (int i = 0; i < directories.Count; i++)
            {
                list.Add(directories[i]);
            }
            return list.ToArray();
        }

        /// <summary>
        /// With disposing false nothing is released. With true, Cleanup runs once and the field is
        /// nulled, so a second Dispose finds null and does nothing.
        /// </summary>
        protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
        {
            if (!disposing)
            {
                return;
            }
            FileSearcher_native.NFileSearcher searcher = this.searcher;
            if (searcher != null)
            {
                searcher.Cleanup();
                this.searcher = null;
                return;
            }
        }

        public void Dispose()
        {
            this.Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// The only state shared by all members; null means disposed.
        /// </summary>
        protected FileSearcher_native.NFileSearcher searcher;
    }

    public enum RuleType
    {
        DIRECTORY = 1,
        FILE = 0
    }

}
