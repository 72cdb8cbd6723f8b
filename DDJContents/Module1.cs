using System;

/// <summary>
/// モジュール関数（DDJContents）
/// </summary>
internal static class Module1 {
    /// <summary>
    /// エラーログ：メッセージと例外の内容をアプリケーションログ（一時フォルダの DDJContents.log）に書く
    /// </summary>
    internal static void WriteErrorLog(Exception ex, string message) {
        DDJUtility.ApplicationLog.Trace.WriteLine(message + Environment.NewLine + ex.ToString());
    }
}
