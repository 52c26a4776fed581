/*
 * Tests TyreCounterProcess, which groups consecutive image results into tyres of ImagesPerTyre
 * images and judges each finished tyre by its JudgeRule. Feed runs the step once per character and
 * collects the verdicts of tyres completed on that run, so counts, OK rate and progress text can
 * be checked afterwards. The other tests cover ResetTyreCount before and after Dispose, a Clone
 * that counts apart from its original, and settings saved to and loaded from JSON.
 */
using DaldaRel.Processes;
using Xunit;

namespace DaldaRel.Tests
{
    public class TyreCounterTests
    {
        /// <summary>Runs the step once per image result ('1' OK, '0' NG) and returns the completed tyres' verdicts.</summary>
        static string Feed(TyreCounterProcess step, string images)
        {
            string tyres = "";
            foreach (char c in images)
            {
                step.InputImage = c == '1';
                Assert.True(step.Run());
                // IsTyreComplete is checked after every run, so a verdict is taken only on the run
                // that finishes a tyre.
                if (step.IsTyreComplete) tyres += step.TyreResult ? "1" : "0";
            }
            return tyres;
        }

        /// <summary>
        /// Each row gives three tyres of four images. Under AnyNG, 1111, 1011 and 0000 give 1, 0
        /// and 0, which is 1 OK of 3, or 33.33%. Under AllOK, 1111, 1110 and 1111 give 101, or
        /// 66.67%. Under MajorityVote, 1110 passes while 1100, a 2-2 tie, fails, and so does 0001.
        /// </summary>
        [Theory]
        [InlineData(TyreJudgeRule.AnyNG, "1111" + "1011" + "0000", "100", 33.33)]
        [InlineData(TyreJudgeRule.AllOK, "1111" + "1110" + "1111", "101", 66.67)]
        [InlineData(TyreJudgeRule.MajorityVote, "1110" + "1100" + "0001", "100", 33.33)]
        public void EachRuleJudgesTyresOfFourImages(TyreJudgeRule rule, string images, string tyres, double rate)
        {
            var step = new TyreCounterProcess { ImagesPerTyre = 4, JudgeRule = rule };
            // The two extra images start tyre 4 without finishing it, so they add no verdict and
            // the progress shows image 2 of 4.
            Assert.Equal(tyres, Feed(step, images + "01"));
            Assert.Equal(3, step.TyreTotal);
            Assert.Equal(tyres.Count(c => c == '0'), step.TyreNG);
            Assert.Equal(rate, step.TyreRateOK, 2);
            Assert.Equal(4, step.CurrentTyreID);
            Assert.Equal(2, step.CurrentImageIndex);
            Assert.Equal("轮胎 #4 - 第 2/4 张", step.GetProgressInfo());
        }

        [Fact]
        public void ResetStartsCountingAgainAndStillWorksAfterDispose()
        {
            var step = new TyreCounterProcess { ImagesPerTyre = 2 };
            // With two images per tyre, 11101 completes two tyres and leaves one image of the
            // third.
            Feed(step, "11101");
            step.ResetTyreCount();
            Assert.Equal("轮胎总数: 0, OK: 0, NG: 0, 良品率: 0.00%", step.GetStatisticsInfo());
            Assert.Equal((1, 0, 0), (step.CurrentTyreID, step.CurrentImageIndex, step.TyreTotal));
            // Under the default rule, one NG image out of two makes the tyre NG, which gives 0%
            // OK.
            Assert.Equal("0", Feed(step, "10"));
            Assert.Equal("轮胎总数: 1, OK: 0, NG: 1, 良品率: 0.00%", step.GetStatisticsInfo());

            step.Dispose();
            // ResetTyreCount still works after Dispose, but Run then fails.
            step.ResetTyreCount();
            Assert.Equal((1, 0, 0), (step.CurrentTyreID, step.TyreTotal, step.TyreNG));
            Assert.False(step.Run());
        }

        [Fact]
        public void CloneCountsApartFromTheOriginal()
        {
            var step = new TyreCounterProcess { ImagesPerTyre = 2 };
            // Cloned before any run, the clone keeps ImagesPerTyre but none of the counts the
            // original gains later.
            var clone = (TyreCounterProcess)step.Clone();
            Assert.Equal("1", Feed(step, "11"));
            Assert.Equal("", Feed(clone, "0"));
            Assert.Equal((1, 2, 2), (step.TyreTotal, step.CurrentImageIndex, step.ImagesPerTyre));
            Assert.Equal((0, 1, 2), (clone.TyreTotal, clone.CurrentImageIndex, clone.ImagesPerTyre));
        }

        [Fact]
        public void SettingsAreSavedUnderTheStepNameAndLoadedBack()
        {
            string dir = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"));
            Assert.True(new TyreCounterProcess { ImagesPerTyre = 3, JudgeRule = TyreJudgeRule.MajorityVote }.Save(dir));
            var loaded = new TyreCounterProcess();
            Assert.True(loaded.Load(Path.Combine(dir, "轮胎计数.json")));
            Assert.Equal((3, TyreJudgeRule.MajorityVote), (loaded.ImagesPerTyre, loaded.JudgeRule));
            // With three images per tyre under MajorityVote, 101 has two OK out of three, so the
            // tyre is OK.
            Assert.Equal("1", Feed(loaded, "101"));

            // A name written in another case is the same setting: setting it takes effect.
            string file = Path.Combine(dir, "轮胎计数.json");
            // The JSON key is renamed to lower case, and Load still succeeds on the changed file.
            File.WriteAllText(file, File.ReadAllText(file).Replace("\"ImagesPerTyre\"", "\"imagesPerTyre\""));
            Assert.True(loaded.Load(file));
            loaded.ImagesPerTyre = 2;
            Assert.Equal("1", Feed(loaded, "11"));
        }
    }
}
