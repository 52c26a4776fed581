namespace MVSDK
{
    /**
     *  录像状态
     */
    public enum emSdkRecordMode
    {
        /// <summary>
        /// Implicit values 0 to 2. Stop is 0, so default(emSdkRecordMode) means stopped.
        /// </summary>
        RECORD_STOP, // 停止
        RECORD_START,// 录像
        RECORD_PAUSE,// 暂停
    }
}
