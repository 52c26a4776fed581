/*
 * Tests processing steps built by name through StepCommands.Create. It covers a line-segment
 * step's outputs, its settings saved to JSON and loaded into a new step, and the run command's
 * error on a missing file. It also covers the MaxTimeOut deadline, recovery after a failed run,
 * and how ProcessCollections stores named values.
 */
using DaldaRel.Alogrithms;
using Xunit;
using static DaldaRel.App.StepCommands;
using static DaldaRel.Tests.StepFiles;

namespace DaldaRel.Tests
{
    public class StepTests
    {
        [Fact]
        public void StepFromItsNameRunsAndKeepsItsSettings()
        {
            IProcess step = Create("创建线段工具");
            // Length 5 is √(3²+4²) and CenterX 1.5 is (0+3)/2, which fits a segment that starts at
            // (0,0).
            step.Params.Inputs.Add("P2X", 3);
            step.Params.Inputs.Add("P2Y", 4);
            Assert.True(step.Run());
            Assert.Equal(5.0, (double)step.Params.Outputs["Length"], 6);
            Assert.Equal(1.5, (double)step.Params.Outputs["CenterX"], 6);

            string dir = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"));
            Assert.True(step.Save(dir));
            IProcess loaded = Create("创建线段工具");
            Assert.True(loaded.Load(Path.Combine(dir, "创建线段工具.json")));
            Assert.Equal(4, loaded.Params.Inputs["P2Y"]);
            Assert.True(loaded.Run());
            Assert.Equal(5.0, (double)loaded.Params.Outputs["Length"], 6);
            // A --load file that cannot be found makes the run command print the error and exit
            // with 1.
            Assert.Equal("error: cannot load missing.json", Command(1, "run", "创建线段工具", "--load", "missing.json").Trim());
        }

        class SlowStep : TAlgorithm
        {
            public override void TAlgorithmMain()
            {
                Thread.Sleep(1000);
                bCompleted = true;
            }
        }

        [Fact]
        public void StepOutlastingItsDeadlineTimesOut()
        {
            // MaxTimeOut 50 ends the run long before the 1000 ms sleep finishes, and RunTime under
            // 900 shows that Run does not wait for the step.
            var step = new SlowStep { MaxTimeOut = 50 };
            Assert.False(step.Run());
            Assert.Equal("运行超时", step.Msg);
            Assert.True(step.RunTime < 900);
        }

        [Fact]
        public void FailedStepSucceedsOnItsNextGoodRun()
        {
            IProcess step = Create("创建线段工具");
            step.Params.Inputs.Add("是否畸变转换", true);
            step.Params.Inputs.Add("畸变关系", "no such map");
            Assert.False(step.Run());
            Assert.Contains("不存在", step.Msg);

            // Adding the same key again replaces the value, so the next run skips the missing map
            // and succeeds.
            step.Params.Inputs.Add("是否畸变转换", false);
            Assert.True(step.Run());
            Assert.True(step.Result);
            Assert.Equal("运行成功", step.Msg);
        }

        [Fact]
        public void CollectionReplacesInPlaceIgnoresCaseAndRenumbers()
        {
            var items = new ProcessCollections<object>();
            items.Add("a", 1);
            items.Add("b", 2);
            items.Add("c", 3);
            // "B" matches "b" regardless of case, so it replaces 2 with 20 at index 1 and the
            // count stays 3.
            items.Add("B", 20);
            Assert.Equal(3, items.Count);
            Assert.Equal(20, items[1]);
            Assert.Equal(1, items.Get("A").Value);

            // Removing "a" shifts the later entries down, so b and c are renumbered to indexes 0
            // and 1.
            Assert.True(items.Remove("a"));
            Assert.Equal(0, items.Get("b").Index);
            Assert.Equal(1, items.Get("c").Index);
        }
    }
}
