namespace MVSDK
{
    /**
      *  相机参数的加载方式
      *  ch: 相机参数的加载方式
      */
    public enum emSdkParameterMode
    {
        /// <summary>
        /// Implicit values 0 to 3. This is the mode packed into the upper byte of the from-file
        /// property-sheet message.
        /// </summary>
        PARAM_MODE_BY_MODEL,   // 根据型号去获取最近一次保存的模型参数
        PARAM_MODE_BY_NAME,    // 根据名称去获取最近一次保存的模型参数
        PARAM_MODE_BY_SN,      // 根据序列号去获取最近一次保存的模型参数
        PARAM_MODE_IN_DEVICE   // 根据相机自带的参数组名称获取最近一次保存的模型参数 
    }
}
