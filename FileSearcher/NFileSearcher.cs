using System;
using System.IO;
using System.Threading;
using System.Text.RegularExpressions;
using System.Collections.Generic;

namespace FileSearcher_native
{

    /// <summary>
    /// Searcher behind MFileSearcher. A rule is a path whose last part is a wildcard pattern
    /// ('*' and '?', case ignored), e.g. "C:\music\*.wav". SetRule keeps the rules of its type and
    /// starts a worker that enumerates the folder of each rule: FILE rules fill fileList with the
    /// matching files, DIRECTORY rules fill directoryList with the matching folders. The list of
    /// that type is null until the worker ends; setting abort to 1 stops it early with what it
    /// found so far.
    /// </summary>
    public class NFileSearcher
    {
        public volatile int abort = 0;
        public List<string> fileList = null;
        public List<string> directoryList = null;

        List<string>[] rules = new List<string>[] { new List<string>(), new List<string>() };
        Thread thread = null;
        int result = 0;

        public NFileSearcher()
        {
        }

        public int GetRuleCount(int _type)
        {
            if (_type < 0 || _type >= rules.Length)
            {
                return 0;
            }
            return rules[_type].Count;
        }

        public string GetRule(int _index, int _type)
        {
            return rules[_type][_index];
        }

        /// <summary>
        /// Returns 0 when the enumeration started, -1 for an unknown type.
        /// </summary>
        public int SetRule(char[][] _rule, int _count, int _type)
        {
            if (_type < 0 || _type >= rules.Length)
            {
                return -1;
            }
            // 先の検索が終わるのを待ってから規則を入れ替える
            WaitForEnumFile();
            rules[_type].Clear();
            for (int i = 0; i < _count; i++)
            {
                string s = new string(_rule[i]);
                int end = s.IndexOf('\0');
                rules[_type].Add(end < 0 ? s : s.Substring(0, end));
            }
            if (_type == (int)FileSearcher.RuleType.FILE)
            {
                fileList = null;
            }
            else
            {
                directoryList = null;
            }
            abort = 0;
            List<string> rule = new List<string>(rules[_type]);
            thread = new Thread(() => EnumFile(rule, _type));
            thread.IsBackground = true;
            thread.Start();
            return 0;
        }

        void EnumFile(List<string> _rule, int _type)
        {
            bool directory = (_type == (int)FileSearcher.RuleType.DIRECTORY);
            List<string> list = new List<string>();
            result = 0;
            try
            {
                foreach (string r in _rule)
                {
                    // フォルダ部分とパターン部分に分ける（区切りは \ と / のどちらでもよい）
                    int sep = r.LastIndexOfAny(new char[] { '\\', '/' });
                    string folder = r.Substring(0, sep + 1);
                    Regex pattern = new Regex("^" + Regex.Escape(r.Substring(sep + 1)).Replace("\\*", ".*").Replace("\\?", ".") + "$",
                        RegexOptions.IgnoreCase);
                    DirectoryInfo info = new DirectoryInfo(folder.Length == 0 ? "." : folder);
                    foreach (FileSystemInfo entry in info.EnumerateFileSystemInfos())
                    {
                        if (abort != 0)
                        {
                            result = -1;
                            return;
                        }
                        if (((entry.Attributes & FileAttributes.Directory) != 0) == directory && pattern.IsMatch(entry.Name))
                        {
                            list.Add(folder + entry.Name);
                        }
                    }
                }
            }
            catch (Exception e)
            {
                System.Diagnostics.Debug.WriteLine(e.Message);
                result = -1;
            }
            finally
            {
                if (directory)
                {
                    directoryList = list;
                }
                else
                {
                    fileList = list;
                }
            }
        }

        /// <summary>
        /// Waits for the worker; 0 when it went through every rule (or none ran), -1 when it was
        /// aborted or failed.
        /// </summary>
        public int WaitForEnumFile()
        {
            Thread t = thread;
            if (t == null)
            {
                return 0;
            }
            t.Join();
            return result;
        }

        public bool IsEnumFileAlive()
        {
            Thread t = thread;
            return t != null && t.IsAlive;
        }

        public void Cleanup()
        {
            abort = 1;
            WaitForEnumFile();
            thread = null;
            rules[0].Clear();
            rules[1].Clear();
            fileList = null;
            directoryList = null;
        }
    }

}

namespace FileSearcher
{

    /// <summary>
    /// Receiver of the searcher's notifications; its only user keeps a field of this type.
    /// </summary>
    public class ObjectCallbackReceiver
    {
    }

}
