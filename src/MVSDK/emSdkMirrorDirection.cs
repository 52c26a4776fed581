namespace MVSDK
{
    /**
      *  图像镜像方向
      *  ch: 图像镜像方向
      */
    public enum emSdkMirrorDirection
    {
        /// <summary>
        /// Horizontal 0, vertical 1.
        /// </summary>
        MIRROR_DIRECTION_HORIZONTAL, // 水平镜像
        MIRROR_DIRECTION_VERTICAL
    }
}
