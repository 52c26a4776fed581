namespace MVAPI
{
    /// <summary>
    /// The values equal the Win32 ShowWindow command codes, so they map one to one onto an nCmdShow
    /// argument.
    /// </summary>
    public enum MVShowWindowEnums
    {
        /// <summary>
        /// Same numbers as the Win32 ShowWindow constants SW_SHOW (5) and SW_HIDE (0).
        /// </summary>
        SW_SHOW                 = 5,    // 显示窗口
        SW_HIDE                 = 0,    // 隐藏窗口
	    /// <summary>
	    /// 关闭窗口
	    /// </summary>
	    MVCAM_WINDOW_HIDE       = 0 ,
	    /// <summary>
	    /// 显示窗口
	    /// </summary>
	    MVCAM_WINDOW_SHOW       = 5 ,
	    /// <summary>
	    /// 最大化显示
	    /// </summary>
	    MVCAM_WINDOW_MAXIMIZE	= 3	,
	    /// <summary>
	    /// 恢复显示
	    /// </summary>
	    MVCAM_WINDOW_RESTORE	= 9	,
	    /// <summary>
	    /// 最小化显示
	    /// </summary>
	    MVCAM_WINDOW_MINIMIZE	= 6
    }
}
