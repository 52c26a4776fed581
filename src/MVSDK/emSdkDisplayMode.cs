namespace MVSDK
{
    /**
       * @defgroup group1_1 常用接口
       */

    /**
     *  图像的显示方式
     *  @ingroup group1_1
     */
    public enum emSdkDisplayMode
    {
        /// <summary>
        /// Scale is 0 and real size is 1.
        /// </summary>
        DISPLAYMODE_SCALE, // 缩放显示模式
        DISPLAYMODE_REAL   // 1:1真实大小显示，或者1:N(显示/实际)的显示方式。
    }
}
