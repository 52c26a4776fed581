/*
 * Declares MVTickDlg entry points for a sequence dialog that is created against a parent window
 * only, with calls to show it and set its run state.
 */
using System.Runtime.InteropServices;

namespace MVAPI
{

    class MVSequenceDlg
    {
        [DllImport("MVTickDlg")]
        public static extern Boolean MVSequenceDlgCreateEx(out IntPtr phSeqDlg, IntPtr pParentWnd);

        [DllImport("MVTickDlg")]
        public static extern Boolean MVSequenceDlgDestroy(IntPtr hSeqDlg);

        [DllImport("MVTickDlg")]
        public static extern void MVSequenceDlgCamRun(IntPtr hSeqDlg, Boolean bRun);

        [DllImport("MVTickDlg")]
        public static extern Boolean MVSequenceDlgShow(IntPtr hSeqDlg, MVShowWindowEnums nCmdShow);

        /// <summary>
        /// The native side writes the name into fname, whose capacity must be passed as szBuf.
        /// </summary>
        [DllImport("MVTickDlg")]
        public static extern int MVSequenceDlgGetFileName(IntPtr hSeqDlg, System.Text.StringBuilder fname, int szBuf);
    }
}
