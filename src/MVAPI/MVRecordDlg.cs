/*
 * Declares MVTickDlg entry points for a recording dialog. Creation, for a camera and a parent
 * window, returns the dialog handle through phRecDlg; later calls show the dialog, set its run
 * state and pass it images tagged with a block id.
 */
using System.Runtime.InteropServices;

namespace MVAPI
{
    class MVRecordDlg
    {
        [DllImport("MVTickDlg")]
        public static extern Boolean MVRecordDlgCreateEx(out IntPtr phRecDlg, IntPtr hCam, IntPtr pParentWnd);

        [DllImport("MVTickDlg")]
        public static extern Boolean MVRecordDlgDestroy(IntPtr hRecDlg);

        [DllImport("MVTickDlg")]
        public static extern void MVRecordDlgCamRun(IntPtr hRecDlg, Boolean bRun);

        [DllImport("MVTickDlg")]
        public static extern Boolean MVRecordDlgShow(IntPtr hRecDlg, MVShowWindowEnums nCmdShow);

        [DllImport("MVTickDlg")]
        public static extern int MVRecordDlgRecord(IntPtr hRecDlg, IntPtr hImage, ushort nBlockId);
    }
}
