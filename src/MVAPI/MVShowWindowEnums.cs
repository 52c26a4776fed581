namespace MVAPI
{
    public enum MVShowWindowEnums
    {
        /// <summary>
        /// Same numbers as the Win32 ShowWindow constants SW_SHOW (5) and SW_HIDE (0).
        /// </summary>
        SW_SHOW                 = 5,    // 显示窗口
        SW_HIDE                 = 0,    // 隐藏窗口
    }
}
