/*
 * Declares native entry points of MVCamProptySheet.dll for a camera property sheet window. The
 * sheet is created against a camera handle and a parent window; later calls show it, retitle it,
 * point it at another camera, tell it the camera's run state, and add or remove pages. Each call
 * returns an MVSTATUS_CODES value.
 */
using System.Runtime.InteropServices;

namespace MVAPI
{
    class MVCamProptySheet
    {
        /// <summary>
        /// Each page value sets one bit, so values can be OR-ed together for nPageDisplay; PAGE_ALL
        /// sets all sixteen bits.
        /// </summary>
        public const ushort PAGE_NONE = 0x0000;
        public const ushort PAGE_ALL = 0xFFFF;
        public const ushort PAGE_ACQUISITION = 0x0001;
        public const ushort PAGE_WHITE_BALANCE = 0x0002;
        public const ushort PAGE_TRANS_LAYER = 0x0004;
        public const ushort PAGE_TRIGGER = 0x0008;
        public const ushort PAGE_CAMERA_INFO = 0x0010;
        public const ushort PAGE_IMAGE_FORMAT = 0x0020;
        public const ushort PAGE_AUTOGE_CONTROL = 0x0040;
        public const ushort PAGE_USERSET = 0x0080;


        /// <summary>
        /// The sheet handle comes back through phProPerty and is the first argument of every other
        /// call here.
        /// </summary>
        [DllImport("MVCamProptySheet.dll")]
        public static extern MVSTATUS_CODES MVCamProptySheetCreateEx(out IntPtr phProPerty, IntPtr hCam, IntPtr pParentWnd, String lpszText, ushort nPageDisplay);

        [DllImport("MVCamProptySheet.dll")]
        public static extern MVSTATUS_CODES MVCamProptySheetDestroy(IntPtr hProPerty);

        [DllImport("MVCamProptySheet.dll")]
        public static extern MVSTATUS_CODES MVCamProptySheetSetTitle(IntPtr hProPerty, String lpszText);

        [DllImport("MVCamProptySheet.dll")]
        public static extern MVSTATUS_CODES MVCamProptySheetSetCamera(IntPtr hProPerty, IntPtr hCam);

        [DllImport("MVCamProptySheet.dll")]
        public static extern MVSTATUS_CODES MVCamProptySheetGetCamera(IntPtr hProPerty, out IntPtr hCam);

        [DllImport("MVCamProptySheet.dll")]
        public static extern MVSTATUS_CODES MVCamProptySheetCameraRun(IntPtr hProPerty, MVCameraRunEnums Run);

        [DllImport("MVCamProptySheet.dll")]
        public static extern MVSTATUS_CODES MVCamProptySheetShow(IntPtr hProPerty, MVShowWindowEnums nCmdShow);

        [DllImport("MVCamProptySheet.dll")]
        public static extern MVSTATUS_CODES MVCamProptySheetInsertPage(IntPtr hProptySheet, UInt16 nPageInsert);

        [DllImport("MVCamProptySheet.dll")]
        public static extern MVSTATUS_CODES MVCamProptySheetDeletePage(IntPtr hProptySheet, UInt16 nPageDelete);
    }

}
