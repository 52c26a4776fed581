/*
 * Parameter set selection: the default set is 0, followed by user sets 1 and 2.
 */
namespace MVAPI
{
    public enum UserSetSelectorEnums
    {
        UserSetSelector_Default = 0,
        UserSetSelector_UserSet1 = 1,              // 参数组1
        UserSetSelector_UserSet2 = 2,
    }

}
