using Xunit;
using static DaldaRel.App.StepCommands;

namespace DaldaRel.Tests
{
    static class StepFiles
    {
        /// <summary>Saves the step to a new folder and loads it into a new step of that key (by default its name).</summary>
        public static IProcess Reload(IProcess step, string key = null)
        {
            string dir = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"));
            Assert.True(step.Save(dir));
            IProcess loaded = Create(key ?? step.strProcessName);
            Assert.True(loaded.Load(Path.Combine(dir, step.strProcessName + ".json")));
            return loaded;
        }

        /// <summary>Runs one of the program's commands and gives what it printed.</summary>
        public static string Command(int exitCode, params string[] args)
        {
            var output = new StringWriter();
            var console = Console.Out;
            Console.SetOut(output);
            try { Assert.Equal(exitCode, DaldaRel.App.Program.Execute(args)); }
            finally { Console.SetOut(console); }
            return output.ToString();
        }
    }
}
