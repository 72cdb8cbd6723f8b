/*
 * Forwards RiffTag error logging, exception and message unchanged, to Module1.WriteErrorLog.
 */
using System;

namespace DDJContents {
    public partial class RiffTag {
        private void WriteErrorLog(Exception ex, string msg) {
            Module1.WriteErrorLog(ex, msg);
        }
    }
}
