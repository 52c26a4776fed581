using System.Drawing;
using System.Globalization;
using System.Windows.Forms;
using DaldaRel.Alogrithms;
using DaldaRel.Alogrithms.BigModel.Segment;
using DaldaRel.Alogrithms.Halcon;
using HalconDotNet;
using Newtonsoft.Json;
using OpenCvSharp;

namespace DaldaRel.App
{
    /// <summary>
    /// The host's part for DaldaRel's steps: list them, create one by its display name, set it up,
    /// run it on inputs, and open the editors and dialogs.
    /// </summary>
    public static class StepCommands
    {
        public static int Steps()
        {
            foreach (var step in IProcess.dicProcesses)
                Console.WriteLine($"{step.Key}\t{step.Value}" + (IProcess.GetExecutingAssembly().GetType(step.Value) == null ? "\t(no such class)" : ""));
            return 0;
        }

        /// <summary>Creates the step the way the host does: its class by name, from DaldaRel's assembly.</summary>
        public static IProcess Create(string name)
        {
            if (!IProcess.dicProcesses.TryGetValue(name, out string className))
                throw new ArgumentException($"no step named {name}; see steps");
            return IProcess.GetExecutingAssembly().CreateInstance(className) as IProcess
                ?? throw new ArgumentException($"step {name}: class {className} does not exist");
        }

        /// <summary>run &lt;name&gt; [input ...] [key=value ...] [--load settings.json] [--save folder] [--out image] [--calibrate folder]</summary>
        public static int Run(List<string> args)
        {
            IProcess step = Create(args[0]);
            string load = Program.Option(args, "--load"), save = Program.Option(args, "--save"), output = Program.Option(args, "--out"), plates = Program.Option(args, "--calibrate");
            if (load != null && !step.Load(load)) throw new ArgumentException("cannot load " + load);
            var inputs = new List<string>();
            foreach (string arg in args.Skip(1))
            {
                int eq = arg.IndexOf('=');
                if (eq > 0 && !File.Exists(arg)) SetInput(step, arg.Substring(0, eq), arg.Substring(eq + 1));
                else inputs.Add(arg);
            }
            bool ok = true;
            IEnumerable<string> runs = inputs.DefaultIfEmpty(null);
            if (plates != null && step is HCaltabTool caltab)
            {
                // The plate images of the folder, calibrated with the step's inputs.
                caltab.FilePath = plates;
                var p = step.Params.Inputs;
                ok = caltab.LoadCaltbImages() && caltab.Caltb(Convert.ToInt32(p["XNum"]), Convert.ToInt32(p["YNum"]), Convert.ToDouble(p["MarkDist"]), Convert.ToDouble(p["DiameterRatio"]),
                    Convert.ToInt32(p["Focus"]), Convert.ToInt32(p["Kappa"]), Convert.ToDouble(p["Sx"]), Convert.ToDouble(p["Sy"]), Convert.ToInt32(p["Width"]), Convert.ToInt32(p["Height"]));
                Console.WriteLine($"calibrated={ok} Msg={step.Msg}");
                runs = inputs;
            }
            foreach (string input in runs)
            {
                step.InputImage = input == null ? null : bool.TryParse(input, out bool b) ? b : LoadImage(step, input);
                ok &= step.Run();
                Console.WriteLine($"{(input == null ? "" : input + ": ")}Result={step.Result} Msg={step.Msg} RunTime={step.RunTime:F1}ms");
                foreach (var item in step.Params.Outputs)
                    Console.WriteLine($"  {item.Name} = {Show(item.Value)}");
                if (OutputMat(step.OutputImage) is Mat image)
                {
                    Console.WriteLine($"  OutputImage = {image.Width}x{image.Height}, {image.Channels()} channel(s)");
                    if (output != null) Cv2.ImWrite(output, image);
                }
            }
            if (save != null && !step.Save(save)) throw new ArgumentException("cannot save to " + save);
            return ok ? 0 : 2;
        }

        public static int Edit(List<string> args)
        {
            Application.Run(EditForm(args));
            return 0;
        }

        /// <summary>The form edit opens: the step loaded from its settings file; a file that does not exist yet gets the step's defaults first.</summary>
        public static ProcessEditForm EditForm(List<string> args)
        {
            IProcess step = Create(args[0]);
            string path = args.Count > 1 ? Alogrithms.TAlgorithmEdit.LoadPath(step, Path.GetFullPath(args[1])) : "";
            if (path != "" && !step.Load(path) && !File.Exists(path))
            {
                step.strProcessName = Path.GetFileNameWithoutExtension(path);
                step.Save(Path.GetDirectoryName(path));
            }
            return new ProcessEditForm(step, path);
        }

        public static int Globals(string path)
        {
            if (File.Exists(path))
                foreach (var v in JsonConvert.DeserializeObject<Dictionary<string, object>>(File.ReadAllText(path)))
                    IProcess.dicGlobalVars[v.Key] = v.Value;
            Application.Run(new Forms.GlobalVarForm(path));
            return 0;
        }

        /// <summary>The value takes the type of the input's current value (text when there is none).</summary>
        static void SetInput(IProcess step, string key, string text)
        {
            Type type = step.Params.Inputs[key]?.GetType() ?? typeof(string);
            object value = type.IsEnum ? Enum.Parse(type, text)
                : typeof(IConvertible).IsAssignableFrom(type) ? System.Convert.ChangeType(text, type, CultureInfo.InvariantCulture)
                : JsonConvert.DeserializeObject(text, type);
            step.Params.Inputs.Add(key, value);
        }

        /// <summary>An image file in the form the step takes: the one its 输入格式 names, Mat for the OpenCvSharp tools, SegmentTool and FindCode2dTool, else HObject.</summary>
        static object LoadImage(IProcess step, string file)
        {
            if (!File.Exists(file)) throw new FileNotFoundException("no such image", file);
            string kind = ProcessParams.ConvertToString(step.Params.Inputs["输入格式"]);
            if (kind == "Bitmap") return new Bitmap(file);
            if (kind == "Mat" || step.GetType().Namespace.EndsWith("OpenCvSharp") || step is SegmentTool || step is DaldaRel.Alogrithms.FindCode2dTool) return Cv2.ImRead(file);
            HOperatorSet.ReadImage(out HObject image, file);
            return image;
        }

        /// <summary>The image a step left (HObject, Bitmap or Mat) as a Mat, through the project's conversions; null when it left none.</summary>
        static Mat OutputMat(object image)
        {
            switch (image)
            {
                case Mat m when !m.Empty(): return m;
                case Bitmap b: return OpenCvSharp.Extensions.BitmapConverter.ToMat(b);
                case HObject o when o.IsInitialized() && o.CountObj() > 0:
                    TAlgorithm.HObject2Mat(o, out Mat mat);
                    return mat;
                default: return null;
            }
        }

        static string Show(object value)
        {
            switch (value)
            {
                case null: return "(null)";
                case string s: return s;
                case HObject o: return $"HObject({o.CountObj()})";
                case HTuple t: return t.Length <= 20 ? t.ToString() : $"HTuple({t.Length} values)";
                case Mat m: return $"Mat({m.Width}x{m.Height})";
                case IConvertible c: return c.ToString(CultureInfo.InvariantCulture);
                default:
                    return JsonConvert.SerializeObject(value, new JsonSerializerSettings { Error = (s, e) => e.ErrorContext.Handled = true });
            }
        }
    }
}
