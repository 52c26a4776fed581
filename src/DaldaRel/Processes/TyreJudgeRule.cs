using DaldaRel.Alogrithms.OpenCvSharp;
using DaldaRel.Cameras;
using SmartMore.ViMo.Inference;

namespace DaldaRel.Processes
{
    /// <summary>
    /// 轮胎判定规则
    /// </summary>
    public enum TyreJudgeRule
    {
        /// <summary>
        /// Combines the per-part OK/NG results into a single verdict for the whole tyre.
        /// </summary>
        AnyNG,      // Any：有任意一个NG即为整轮NG
        AllOK,      // All：全OK才为OK
        /// <summary>
        /// Value 2. Keep new rules after it so the numbers of the existing rules stay the same.
        /// </summary>
        MajorityVote // 多数投票
    }
}
