/*
 * Property sheet callback messages for loading defaults, loading or saving a parameter group, and
 * loading from a file, numbered 0 to 3 by position.
 */
namespace MVSDK
{
    /***
      *  属性页回调消息定义
      *  ch: 属性页回调消息定义
      */
	public enum emSdkPropSheetMsg  
    {
        SHEET_MSG_LOAD_PARAM_DEFAULT, // 加载缺省参数组消息,回调参数::uParam:不使用;::pContext:传递SetPropSheetCallback时的上下文参数
        SHEET_MSG_LOAD_PARAM_GROUP,   // 加载参数组消息,回调参数::uParam:参数组号;::pContext:传递SetPropSheetCallback时的上下文参数
        /// <summary>
        /// Example: group 1 loaded with mode PARAM_MODE_BY_SN (2) arrives as uParam 0x0201.
        /// </summary>
        SHEET_MSG_LOAD_PARAM_FROMFILE,// 从文件加载参数组消息,回调参数::uParam(低8位):参数组号;::uParam(高8位):模式号(emSdkParameterMode);::pContext:传递SetPropSheetCallback时的上下文参数
        SHEET_MSG_SAVE_PARAM_GROUP,   // 保存参数组消息,回调参数::uParam:参数组号;::pContext:传递SetPropSheetCallback时的上下文参数
    }
}
