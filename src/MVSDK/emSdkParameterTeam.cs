namespace MVSDK
{
     /// <summary>
     /// 参数组
     /// </summary>
    public enum emSdkParameterTeam
    {
        /// <summary>
        /// 0xFF (255) sits apart from groups 0 to 3. Test for it by equality, not by range.
        /// </summary>
        PARAMETER_TEAM_DEFAULT = 0xff, //当前的参数
        PARAMETER_TEAM_A       = 0,    //参数组1
        PARAMETER_TEAM_B       = 1,    //参数组2
        PARAMETER_TEAM_C       = 2,    //参数组3
        PARAMETER_TEAM_D       = 3     //参数组4        

    } 
}
