/*
 * Turns typed commands into calls. Main either runs the one command given as arguments, or reads
 * lines, splits them with Split and passes each to Execute, which dispatches on the first word.
 * The mes and db commands go through Invoke: it finds public methods by name with reflection, Bind
 * fits the remaining strings to each overload's parameters through Convert, and Show prints the
 * return and out values. Option removes options from the shared argument list in place, so each
 * later step sees only what is left.
 */
using System.Reflection;
using ClassLibrary1;
using DeviceITisation;

namespace DaldaRel.App
{
    /// <summary>
    /// The program's start: typed commands, one family per part. With arguments it runs that one
    /// command; without, it reads commands line by line until "exit".
    /// </summary>
    public static class Program
    {
        const string Usage = "commands:\n" +
            "  mes <method> [args...]                         call a Class1 call (MES/TPM)\n" +
            "  db [--connection <cs>] [--apply <file.sql>] [<method> [args...]]\n" +
            "                                                 call a DeviceOnline or MySqlCommand call; --apply runs a schema file first\n" +
            "  steps                                          list DaldaRel's steps (display name, class)\n" +
            "  run <step> [input...] [key=value...] [--load <settings.json>] [--save <folder>] [--out <image>] [--calibrate <folder>]\n" +
            "                                                 create a step, set inputs, run it once per input (image file or true/false);\n" +
            "                                                 --out writes its output image, --calibrate calibrates 畸变矫正工具 from plate images\n" +
            "  edit <step> [settings.json]                    open the step's editor\n" +
            "  globals <file.json>                            open the global variables dialog\n" +
            "  reader <image file>                            open the code reader on that image, soft-trigger once, print each code\n" +
            "  plc [--config <file.json>] [setting=value...] <address|signal[:value]>...\n" +
            "                                                 connect to the PLC (SiemensLBS7), write address:value or signal:value, read address or signal, in order\n" +
            "  exit\n" +
            "arrays are written a,b,c; a Hashtable k=v,k=v; out parameters may be written out; a trailing params array takes the remaining args";

        /// <summary>
        /// Single-threaded apartment, which the WinForms editors and dialogs opened by edit and
        /// globals need.
        /// </summary>
        [STAThread]
        public static int Main(string[] args)
        {
            // The console's writer is made before a step can start the log writer's thread: under Mono, a
            // TextWriter made while another thread runs TextWriter's type initialiser is left without its newline.
            _ = Console.Out;
            // With arguments, the command's own exit code is returned; in the interactive loop
            // every line's code is dropped and the loop returns 0.
            if (args.Length > 0) return Execute(args);
            Console.WriteLine(Usage);
            string line;
            // The loop ends at end of input (ReadLine gives null) or at a line that trims to exit;
            // blank lines are skipped.
            while ((line = Console.ReadLine()) != null && line.Trim() != "exit")
                if (line.Trim().Length > 0) Execute(Split(line));
            return 0;
        }

        public static int Execute(string[] args)
        {
            try
            {
                // This is a fresh list, so Option can remove entries from it without touching
                // args.
                var rest = args.Skip(1).ToList();
                switch (args[0])
                {
                    case "mes":
                        return Invoke(new[] { typeof(Class1) }, rest);
                    case "db":
                        // Both options are removed before Invoke, so rest then starts with the
                        // method name.
                        string connectionString = Option(rest, "--connection"), schema = Option(rest, "--apply");
                        if (connectionString != null) MySqlCommand.ConnectionString = connectionString;
                        if (schema != null)
                        {
                            // The schema file runs as one batch on the connection string, which
                            // may have been set just above.
                            using (var connection = new System.Data.SqlClient.SqlConnection(MySqlCommand.ConnectionString))
                            {
                                connection.Open();
                                new System.Data.SqlClient.SqlCommand(File.ReadAllText(schema), connection).ExecuteNonQuery();
                            }
                            Console.WriteLine("applied " + schema);
                            // With only --apply and no method name, the command ends after
                            // applying the schema.
                            if (rest.Count == 0) return 0;
                        }
                        return Invoke(new[] { typeof(DeviceOnline), typeof(MySqlCommand) }, rest);
                    case "steps":
                        return StepCommands.Steps();
                    case "run":
                        return StepCommands.Run(rest);
                    case "edit":
                        return StepCommands.Edit(rest);
                    case "globals":
                        // A missing argument throws here; the catch below prints it and returns 1.
                        return StepCommands.Globals(rest[0]);
                    case "reader":
                        return ReaderCommand.Read(rest[0]);
                    case "plc":
                        return PlcCommand.Run(rest);
                    default:
                        Console.WriteLine(Usage);
                        return 1;
                }
            }
            catch (Exception ex)
            {
                // Methods called through reflection throw TargetInvocationException, so the inner
                // exception's message is shown instead of the wrapper's.
                Console.WriteLine("error: " + (ex is TargetInvocationException t ? t.InnerException : ex).Message);
                return 1;
            }
        }

        /// <summary>Takes "name value" out of the arguments and gives the value, or null when the option is not there.</summary>
        internal static string Option(List<string> args, string name)
        {
            // Only the first exact, case-sensitive match is taken.
            int i = args.IndexOf(name);
            if (i < 0) return null;
            string value = args[i + 1];
            // The name and its value are both removed, so positional arguments see neither.
            args.RemoveRange(i, 2);
            return value;
        }

        /// <summary>Calls the public method of that name whose parameters fit the given arguments, and prints its return and out values.</summary>
        static int Invoke(Type[] types, List<string> args)
        {
            // Overloads are matched by exact name across every given type; DeclaredOnly leaves out
            // inherited members such as ToString. Overloads that Bind rejects are dropped, and the
            // rest are sorted by their number of out parameters, so an overload without out wins
            // over one with out when both fit.
            var candidates = types.SelectMany(t => t.GetMethods(BindingFlags.Public | BindingFlags.Static | BindingFlags.Instance | BindingFlags.DeclaredOnly))
                .Where(m => args.Count > 0 && string.Equals(m.Name, args[0], StringComparison.Ordinal))
                .Select(m => new { m, values = Bind(m.GetParameters(), args.Skip(1).ToList()) })
                .Where(c => c.values != null).OrderBy(c => c.m.GetParameters().Count(p => p.IsOut)).ToList();
            if (candidates.Count == 0)
            {
                Console.WriteLine("no call fits; calls: " + string.Join(", ", types.SelectMany(t => t.GetMethods(BindingFlags.Public | BindingFlags.Static | BindingFlags.Instance | BindingFlags.DeclaredOnly)).Select(m => m.Name).Distinct()));
                return 1;
            }
            var call = candidates[0];
            // An instance method gets a new object from the parameterless constructor on each
            // call.
            object target = call.m.IsStatic ? null : Activator.CreateInstance(call.m.DeclaringType);
            // Invoke writes out parameters back into call.values, which is why the loop below
            // reads them from there.
            object result = call.m.Invoke(target, call.values);
            Console.WriteLine(Show(result));
            var ps = call.m.GetParameters();
            for (int i = 0; i < ps.Length; i++)
                if (ps[i].IsOut) Console.WriteLine(ps[i].Name + " = " + Show(call.values[i]));
            return 0;
        }

        /// <summary>
        /// Walks the parameters with a separate index a into the strings. For M(string s, out int
        /// n, int k = 5) and ["x", "out"], s takes "x", the optional word out is skipped for n, and
        /// k takes 5. Both strings are used, so the overload fits.
        /// </summary>
        static object[] Bind(ParameterInfo[] ps, List<string> args)
        {
            var values = new object[ps.Length];
            int a = 0;
            for (int i = 0; i < ps.Length; i++)
            {
                var p = ps[i];
                if (p.IsOut) { if (a < args.Count && args[a] == "out") a++; continue; }
                if (p.IsDefined(typeof(ParamArrayAttribute)))
                {
                    values[i] = args.Skip(a).Cast<object>().ToArray();
                    a = args.Count;
                }
                else if (a < args.Count) values[i] = Convert(args[a++], p.ParameterType);
                else if (p.HasDefaultValue) values[i] = p.DefaultValue;
                else return null;
            }
            // Unused strings reject the overload, so an overload with fewer parameters cannot take
            // extra arguments.
            return a == args.Count ? values : null;
        }

        static object Convert(string text, Type type)
        {
            // "1,2,3" for int[] converts each part, then ToArrayOf copies them into a real int[],
            // because the object[] from Select cannot be passed as int[]. Empty text gives null.
            if (type.IsArray) return text.Length == 0 ? null : text.Split(',').Select(s => Convert(s, type.GetElementType())).ToArray().ToArrayOf(type.GetElementType());
            if (type == typeof(string) || type == typeof(object)) return text;
            // Each pair is split at its first '=' only, so a value may contain '='; a repeated key
            // throws in ToDictionary.
            if (type == typeof(System.Collections.Hashtable)) return new System.Collections.Hashtable(text.Split(',').Select(p => p.Split(new[] { '=' }, 2)).ToDictionary(p => p[0], p => (object)p[1]));
            // The invariant culture makes "1.5" parse the same on every machine locale.
            return System.Convert.ChangeType(text, type, System.Globalization.CultureInfo.InvariantCulture);
        }

        static Array ToArrayOf(this object[] items, Type element)
        {
            var array = Array.CreateInstance(element, items.Length);
            Array.Copy(items, array, items.Length);
            return array;
        }

        static string Show(object value)
        {
            // Strings are checked before IEnumerable because a string would otherwise print as its
            // separate characters.
            if (value == null) return "(null)";
            if (value is string s) return s;
            // Nested collections are shown recursively; other values are shown as JSON.
            if (value is System.Collections.IEnumerable e) return string.Join(", ", e.Cast<object>().Select(Show));
            return Newtonsoft.Json.JsonConvert.SerializeObject(value);
        }

        /// <summary>Splits a typed line on spaces, keeping "quoted parts" whole.</summary>
        static string[] Split(string line)
        {
            var parts = new List<string>();
            var current = new System.Text.StringBuilder();
            // any lets a quoted empty "" become an empty argument, while repeated spaces add
            // nothing. For example, run a "b c" "" gives run, a, b c and an empty string.
            bool quoted = false, any = false;
            foreach (char c in line)
            {
                // Quote marks only switch quoting on and off and are not kept.
                if (c == '"') { quoted = !quoted; any = true; }
                else if (c == ' ' && !quoted) { if (any) parts.Add(current.ToString()); current.Clear(); any = false; }
                else { current.Append(c); any = true; }
            }
            // Adds the last part, since no trailing space ends it.
            if (any) parts.Add(current.ToString());
            return parts.ToArray();
        }
    }
}
