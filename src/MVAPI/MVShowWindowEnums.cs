namespace MVAPI
{
    public enum MVShowWindowEnums
    {
        /// <summary>
        /// Same numbers as the Win32 ShowWindow constants SW_SHOW (5) and SW_HIDE (0).
        /// </summary>
        SW_SHOW                 = 5,    // 显示窗口
        SW_HIDE                 = 0,    // 隐藏窗口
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
