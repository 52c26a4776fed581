using System.Collections.Generic;
using System.Linq;

namespace DaldaRel.Processes
{
    /// <summary>
    /// 轮胎级别统计结果
    /// </summary>
    public class TyreCountResult
    {
        /// <summary>
        /// 轮胎是否完成判定
        /// </summary>
        public bool IsTyreComplete { get; set; }

        /// <summary>
        /// 当前轮胎编号
        /// </summary>
        public int TyreID { get; set; }

        /// <summary>
        /// 轮胎最终结果（true=OK, false=NG）
        /// </summary>
        public bool TyreResult { get; set; }

        /// <summary>
        /// 当前轮胎的图像数量
        /// </summary>
        public int CurrentImageIndex { get; set; }

        /// <summary>
        /// 描述信息
        /// </summary>
        public string? Message { get; set; }

        /// <summary>
        /// 当前轮胎每张图像的判定结果列表
        /// </summary>
        public List<bool> ImageResults { get; set; } = new List<bool>();
    }

    /// <summary>
    /// 轮胎级别统计类
    /// 功能说明：
    /// 1. 按轮胎统计 OK/NG 数量、良品率
    /// 2. 支持多图像判定轮胎结果（4图像/轮胎 或 8图像/轮胎）
    /// 3. 支持多种判定规则：任一NG即NG、全部OK才OK、多数投票等
    /// 使用示例：
    /// var stats = new TyreStatistics(imagesPerTyre: 8, judgeRule: TyreJudgeRule.AnyNG);
    /// var result = stats.AddImageResult(isOK: true);
    /// if (result.IsTyreComplete) { /* 轮胎判定完成 */ }
    /// </summary>
    public class TyreStatistics
    {
        /// <summary>
        /// 轮胎总数
        /// </summary>
        public int TyreTotal => TyreOK + TyreNG;

        /// <summary>
        /// 轮胎 OK 数量
        /// </summary>
        public int TyreOK { get; set; }

        /// <summary>
        /// 轮胎 NG 数量
        /// </summary>
        public int TyreNG { get; set; }

        /// <summary>
        /// 轮胎良品率(百分比)
        /// </summary>
        public double TyreRateOK => TyreTotal > 0 ? (double)TyreOK / TyreTotal * 100 : 0;

        /// <summary>
        /// 每个轮胎的图像数量
        /// 4图像/轮胎 或 8图像/轮胎
        /// </summary>
        public int ImagesPerTyre { get; set; } = 8;

        /// <summary>
        /// 轮胎判定规则
        /// </summary>
        public TyreJudgeRule JudgeRule { get; set; } = TyreJudgeRule.AnyNG;

        /// <summary>
        /// 当前轮胎 ID
        /// </summary>
        public int CurrentTyreID { get; set; } = 1;

        /// <summary>
        /// 当前轮胎已处理的图像数量(0-ImagesPerTyre)
        /// </summary>
        public int CurrentImageIndex { get; set; } = 0;

        /// <summary>
        /// 当前轮胎每张图像的判定结果
        /// </summary>
        public List<bool> CurrentTyreResults { get; set; } = new List<bool>();

        /// <summary>
        /// 当前轮胎的图像 SN 列表
        /// </summary>
        public List<string?> CurrentTyreImageSNs { get; set; } = new List<string?>();

        /// <summary>
        /// 实例化 TyreStatistics 类
        /// </summary>
        public TyreStatistics() { }

        /// <summary>
        /// 实例化 TyreStatistics 类
        /// </summary>
        /// <param name="imagesPerTyre">每个轮胎的图像数量(4 或 8)</param>
        /// <param name="judgeRule">轮胎判定规则</param>
        public TyreStatistics(int imagesPerTyre, TyreJudgeRule judgeRule = TyreJudgeRule.AnyNG)
        {
            // The image count is not validated. A value of 0 or less makes every added image
            // complete a tyre on its own.
            ImagesPerTyre = imagesPerTyre;
            JudgeRule = judgeRule;
        }

        /// <summary>
        /// 添加一张图像的判定结果
        /// 当收集够 ImagesPerTyre 张图像后，自动完成轮胎判定
        /// </summary>
        /// <param name="isOK">图像检测结果: true=OK, false=NG</param>
        /// <param name="imageSN">图像SN(可选，用于记录)</param>
        /// <returns>轮胎统计结果</returns>
        public TyreCountResult AddImageResult(bool isOK, string? imageSN = null)
        {
            // 添加当前图像结果
            CurrentTyreResults.Add(isOK);
            // The SNs are only kept until the tyre completes and are not passed into the result.
            CurrentTyreImageSNs.Add(imageSN);
            CurrentImageIndex++;

            // The result is created with IsTyreComplete false. TyreID, TyreResult and ImageResults
            // keep their defaults unless the tyre completes.
            var result = new TyreCountResult
            {
                CurrentImageIndex = CurrentImageIndex,
                IsTyreComplete = false
            };

            // This message is replaced by the completion message when this image finishes the
            // tyre.
            result.Message = $"当前轮胎第 {CurrentImageIndex}/{ImagesPerTyre} 张图像";

            // 检查当前轮胎是否已收集完所有图像
            if (CurrentImageIndex >= ImagesPerTyre)
            {
                // 根据判定规则计算轮胎结果
                bool tyreResult = CalculateTyreResult();

                // 更新轮胎统计
                if (tyreResult)
                    TyreOK++;
                else
                    TyreNG++;

                // 标记轮胎判定完成
                result.IsTyreComplete = true;
                // The ID and verdict must be read before ResetCurrentTyre, because the reset
                // increments CurrentTyreID.
                result.TyreID = CurrentTyreID;
                result.TyreResult = tyreResult;
                // This copies the list because ResetCurrentTyre clears CurrentTyreResults right
                // after. Without the copy, the returned ImageResults would end up empty.
                result.ImageResults = new List<bool>(CurrentTyreResults);
                result.Message = $"完成轮胎 #{CurrentTyreID}，结果: {(tyreResult ? "OK" : "NG")}";

                // 重置当前轮胎数据，为下一个轮胎做准备
                ResetCurrentTyre();
            }

            return result;
        }

        /// <summary>
        /// 根据判定规则计算轮胎最终结果
        /// </summary>
        /// <returns>true=OK, false=NG</returns>
        private bool CalculateTyreResult()
        {
            // This branch is reached only when ImagesPerTyre is 0 or less and no image has been
            // added yet. An empty tyre then counts as OK, since every rule below would also pass
            // an empty list.
            if (CurrentTyreResults.Count == 0)
                return true;

            switch (JudgeRule)
            {
                // AnyNG and AllOK give the same verdict for any list of results. Both pass only
                // when no image is NG.
                case TyreJudgeRule.AnyNG:
                    // 任意一张图像NG则整个轮胎NG（最严格，推荐用于安全件）
                    return !CurrentTyreResults.Any(r => !r);

                case TyreJudgeRule.AllOK:
                    // 所有图像OK才判定轮胎OK
                    return CurrentTyreResults.All(r => r);

                case TyreJudgeRule.MajorityVote:
                    // 多数投票：超过半数OK则轮胎OK
                    int okCount = CurrentTyreResults.Count(r => r);
                    // Strictly more than half must be OK, so a tie is NG. With 8 images, 4 OK
                    // gives 4 > 4.0, which is false, so the tyre is NG, and 5 OK is needed.
                    // Dividing by 2.0 keeps odd counts exact: with 5 images, 3 > 2.5 passes.
                    return okCount > CurrentTyreResults.Count / 2.0;

                default:
                    // An undefined rule value falls back to the AnyNG verdict, so an out-of-range
                    // enum never throws.
                    return !CurrentTyreResults.Any(r => !r);
            }
        }

        /// <summary>
        /// 重置当前轮胎数据
        /// </summary>
        private void ResetCurrentTyre()
        {
            CurrentTyreID++;
            CurrentImageIndex = 0;
            CurrentTyreResults.Clear();
            CurrentTyreImageSNs.Clear();
        }

        /// <summary>
        /// 重置所有统计数据
        /// </summary>
        public void Reset()
        {
            TyreOK = 0;
            TyreNG = 0;
            ResetCurrentTyre();
            // ResetCurrentTyre has just incremented the ID, so it is set back to 1 afterwards.
            // Putting this line first would leave the numbering starting at 2.
            CurrentTyreID = 1;
        }

        /// <summary>
        /// 清空当前轮胎数据（不影响累计统计）
        /// </summary>
        public void ClearCurrentTyre()
        {
            // Only the partial tyre is dropped, and its ID is skipped because ResetCurrentTyre
            // increments CurrentTyreID.
            ResetCurrentTyre();
        }

        /// <summary>
        /// 获取当前轮胎进度信息
        /// </summary>
        /// <returns>格式化的进度信息</returns>
        public string GetProgressInfo()
        {
            // When ImagesPerTyre is 1 or less, every image completes a tyre on its own, so no
            // image progress count is shown.
            if (ImagesPerTyre <= 1)
                return $"轮胎 #{CurrentTyreID} (3D模式)";
            return $"轮胎 #{CurrentTyreID} - 第 {CurrentImageIndex}/{ImagesPerTyre} 张";
        }

        /// <summary>
        /// 获取统计信息摘要
        /// </summary>
        /// <returns>格式化的统计信息</returns>
        public string GetStatisticsInfo()
        {
            // F2 rounds the yield to two decimals, for example 7 OK out of 9 shows as 77.78%. An
            // empty run shows 0.00%.
            return $"轮胎总数: {TyreTotal}, OK: {TyreOK}, NG: {TyreNG}, 良品率: {TyreRateOK:F2}%";
        }
    }
}
