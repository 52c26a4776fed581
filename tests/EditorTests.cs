/*
 * Opens the tool editors and dialogs on visible WinForms forms, drives them as a user would, and
 * checks the step objects and controls they change. Open hosts a control in a form, or shows a
 * form, and pumps the message queue. Click invokes a button handler by reflection and pumps again,
 * Find fetches one child control by name, and Answer runs a call that shows modal message boxes
 * while a timer closes each one with the next given result. Fixtures and global variables live in
 * the static IProcess.dicFixtures and IProcess.dicGlobalVars, which all tests share, so tests
 * register them under names of their own.
 */
using DaldaRel.Alogrithms;
using DaldaRel.Alogrithms.Halcon;
using DaldaRel.Alogrithms.OpenCvSharp;
using DaldaRel.Forms;
using DaldaRel.Processes;
using HalconDotNet;
using LB_VisionControls;
using OpenCvSharp;
using System.Windows.Forms;
using Xunit;
using static DaldaRel.App.StepCommands;

namespace DaldaRel.Tests
{
    /// <summary>
    /// The editors and dialogs, opened as the host opens them and driven through the handlers
    /// their buttons call (file dialogs are modal, so those are left out; message boxes are answered).
    /// </summary>
    public class EditorTests
    {
        /// <summary>Shows the control in a form (or the form) and lets its Load and queued work run.</summary>
        static T Open<T>(T control) where T : Control
        {
            // A Form is shown as it is; any other control is added to a new 1000 by 650 form. The
            // cast to Control makes the check a reference comparison between the form and the
            // control.
            Form form = control as Form ?? new Form { ClientSize = new System.Drawing.Size(1000, 650) };
            if (form != (Control)control) form.Controls.Add(control);
            form.Show();
            // DoEvents runs the Load handlers and any other queued messages before the test reads
            // the control.
            Application.DoEvents();
            return control;
        }

        /// <summary>Calls a handler the way its button does, then lets the queued display work run.</summary>
        static void Click(object target, string handler)
        {
            // NonPublic lets private handlers be found. GetMethod does not return private methods
            // declared on a base class, so the direct base type is searched as well; a handler
            // further up, or one that does not exist, throws. The sender is null, so a handler
            // that reads its sender cannot be driven this way.
            var flags = System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic;
            (target.GetType().GetMethod(handler, flags) ?? target.GetType().BaseType.GetMethod(handler, flags)).Invoke(target, new object[] { null, EventArgs.Empty });
            Application.DoEvents();
        }

        /// <summary>
        /// Searches all nested controls; Single throws if the name matches none or several, so a
        /// renamed control fails the test at once.
        /// </summary>
        static Control Find(Control parent, string name) => parent.Controls.Find(name, true).Single();

        /// <summary>Does the action, answering the message boxes it shows in turn; gives how many it showed.</summary>
        static int Answer(Action action, params DialogResult[] answers)
        {
            int shown = 0;
            using (var timer = new System.Windows.Forms.Timer { Interval = 100 })
            {
                // A modal message box runs its own message loop, which still dispatches this
                // UI-thread timer. Every 100 ms the tick sets DialogResult on each visible box,
                // which closes it with the next answer; more boxes than answers run off the end of
                // the array.
                timer.Tick += (s, e) =>
                {
                    foreach (Form box in Application.OpenForms.Cast<Form>().Where(f => f.GetType().Name == "MessageBoxForm" && f.Visible).ToList())
                        box.DialogResult = answers[shown++];
                };
                timer.Start();
                action();
            }
            // The count lets a test check, for example, that closing showed the save question and
            // then one error box, giving 2.
            return shown;
        }

        [Theory]
        [InlineData("OpenCvSharp_模板匹配工具", typeof(FindModelToolEdit), "10")]
        [InlineData("Halcon2D_模板匹配工具", typeof(HFindModelToolEdit), "0.5")]
        public void TemplateEditorTeachesRunsAndTakesAFixture(string name, Type editorType, string greediness)
        {
            // Registered in the static fixture table first, so the editor's fixture list can offer
            // it.
            var fixture = new Fixture { strName = "EditorTestsFixture" };
            IProcess.dicFixtures[fixture.strName] = fixture;
            IProcess step = Create(name);
            // ProcessEditForm picks the editor for the step and places it in its panel; both
            // template editors derive from FindModelToolEdit.
            var dialog = Open(new ProcessEditForm(step, ""));
            var editor = Assert.IsAssignableFrom<FindModelToolEdit>(dialog.userControl);
            Assert.Equal(editorType, editor.GetType());
            Assert.Same(dialog.panel, editor.Parent);

            // A grey field with an L-shaped bright part whose bounding box is centred at (150, 120).
            var image = new Mat(240, 320, MatType.CV_8UC1, Scalar.All(40));
            // The bar covers x 120..180 and y 90..110 and the post covers x 120..140 and y
            // 90..150, so their box spans x 120..180 and y 90..150, with its centre at (150, 120).
            Cv2.Rectangle(image, new Rect(120, 90, 60, 20), Scalar.All(220), -1);
            Cv2.Rectangle(image, new Rect(120, 90, 20, 60), Scalar.All(220), -1);
            TAlgorithm.Mat2HObject(image, out HObject hImage);
            // The Halcon tool takes the HObject copy and the OpenCvSharp tool takes the Mat.
            object input = step is HFindModelTool ? hImage : image;
            editor.InputImage = input;

            Click(editor, "btnCreateModel_Click");
            // The ROI is set in code rather than drawn with the mouse, centred on the part's box.
            editor.createModelImageHSmartWindowControl.oRoi = new HRectangle2(150, 120, 0, 80, 80);
            Click(editor, "btnSaveModel_Click");
            // This box feeds MinScore, which the run copies into step.Params.Inputs, as the assert
            // below shows.
            Find(editor, "dtxtInputParam7").Text = "0.7";
            Click(editor, "btnRun_Click");

            Assert.True(step.Result, step.Msg);
            Assert.Equal("0.7", step.Params.Inputs["MinScore"]);
            Assert.Equal(1, Convert.ToInt32(step.Params.Outputs["Count"]));
            // The centres found must lie within one pixel of the box centre worked out above.
            Assert.InRange(((List<double>)step.Params.Outputs["CenterX"])[0], 149, 151);
            Assert.InRange(((List<double>)step.Params.Outputs["CenterY"])[0], 119, 121);
            Assert.Equal(ProcessParams.ConvertToString(step.Params.Outputs["CenterX"]), Find(editor, "dtxtCenterX").Text);

            ((ComboBox)Find(editor, "cmbFixture")).SelectedItem = fixture.strName;
            // Choosing the fixture in the combo sets step.Params.Fixture to the same object
            // registered at the start.
            Assert.Same(fixture, step.Params.Fixture);

            // Settings and template saved from the editor as Yes saves them, reopened through edit
            // on the saved file, show the template and the greediness and find the part.
            Find(editor, "dtxtInputParam12").Text = greediness;
            // UpdataInputs copies the text boxes, greediness included, into Params.Inputs before
            // the save; SubPixel is then added straight to Inputs.
            editor.UpdataInputs();
            step.Params.Inputs.Add("SubPixel", "least_squares");
            step.strProcessName = "Find1";
            string dir = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"));
            // Save writes the settings under dir into Find1/Find1.json, named after
            // strProcessName; the load and the reopen below read that file.
            Assert.True(step.Save(dir));
            // 加载 of those settings shows their SubPixel.
            Assert.True(step.Load(TAlgorithmEdit.LoadPath(step, Path.Combine(dir, "Find1", "Find1.json"))));
            // LoadParas refreshes the text boxes from the loaded Inputs, so dtxtInputParam10 must
            // show SubPixel.
            editor.LoadParas();
            Application.DoEvents();
            Assert.Equal("least_squares", Find(editor, "dtxtInputParam10").Text);
            dialog.Close();
            dialog = Open(EditForm(new List<string> { name, Path.Combine(dir, "Find1", "Find1.json") }));
            var model = ((FindModelToolEdit)dialog.userControl).modelImageHSmartWindowControl;
            var shown = new System.Drawing.Bitmap(model.Width, model.Height);
            model.DrawToBitmap(shown, new System.Drawing.Rectangle(0, 0, model.Width, model.Height));
            // The template was cut from a background of 40 with a part of 220, so a pixel on the
            // model view's middle row with green above 150 shows the template is drawn.
            Assert.Contains(Enumerable.Range(0, model.Width), x => shown.GetPixel(x, model.Height / 2).G > 150);
            Assert.Equal(greediness, Find(dialog.userControl, "dtxtInputParam12").Text);
            IProcess loaded = ((TAlgorithmEdit)dialog.userControl).Subject;
            ((TAlgorithmEdit)dialog.userControl).InputImage = input;
            Click(dialog.userControl, "btnRun_Click");
            Assert.True(loaded.Result, loaded.Msg);
            Assert.InRange(((List<double>)loaded.Params.Outputs["CenterX"])[0], 149, 151);
            // Hide rather than Close: closing an EditForm dialog asks about saving through message
            // boxes, as the tests that use Answer show.
            dialog.Hide();
        }

        [Theory]
        [InlineData("OpenCvSharp_模板匹配工具")]
        [InlineData("Halcon2D_模板匹配工具")]
        public void TemplateEditorSaysWhyNoTemplateWasMade(string name)
        {
            IProcess step = Create(name);
            // The editor is built directly here, without ProcessEditForm, and Open hosts it in a
            // plain form.
            FindModelToolEdit editor = Open(step is HFindModelTool tool ? new HFindModelToolEdit(tool) : new FindModelToolEdit((FindModelTool)step));
            var image = new Mat(240, 320, MatType.CV_8UC1, Scalar.All(40));
            TAlgorithm.Mat2HObject(image, out HObject hImage);
            editor.InputImage = step is HFindModelTool ? hImage : image;
            // Reads lblMsg on the status strip, where the editor reports why creation failed.
            string Status() => ((StatusStrip)Find(editor, "BtmStatusStrip")).Items["lblMsg"].Text;
            // No rectangle drawn yet, then a creation parameter that is not a number.
            Click(editor, "btnSaveModel_Click");
            Assert.StartsWith("创建模板失败", Status());
            // Only the OpenCvSharp tool is also tried with a parameter that is not a number; the
            // failed save must leave its template image null.
            if (step is FindModelTool findModelTool)
            {
                Click(editor, "btnCreateModel_Click");
                Find(editor, "dtxtModelParam3").Text = "-5°";
                Click(editor, "btnSaveModel_Click");
                Assert.StartsWith("创建模板失败", Status());
                Assert.Null(findModelTool.ModelID.hoImage);
            }
            editor.FindForm().Close();
        }

        [Fact]
        public void FixtureEditorMakesTheFixtureOtherToolsList()
        {
            var editor = Open(new CreateFixtureToolEdit(new CreateFixtureTool()));
            // The text boxes give the fixture's origin, angle and name; running registers the
            // fixture in the static table under that name.
            Find(editor, "dtxtX").Text = "12.5";
            Find(editor, "dtxtY").Text = "30";
            Find(editor, "dtxtPhi").Text = "0.5";
            Find(editor, "dtxtName").Text = "EditorTestsPart";
            Click(editor, "btnRun_Click");
            Assert.True(editor.Subject.Result, editor.Subject.Msg);
            Fixture fixture = IProcess.dicFixtures["EditorTestsPart"];
            Assert.Equal((12.5, 30.0, 0.5), (fixture.X, fixture.Y, fixture.Phi));
            editor.FindForm().Close();
        }

        [Fact]
        public void FixtureEditorKeepsItsRoiWhenParametersLoadAgain()
        {
            IProcess tool = Create("创建固定跟随");
            // The fixture origin is (100, 50), and the ROI is stored relative to it at (20, 30).
            tool.Params.Inputs.Add("X", 100.0);
            tool.Params.Inputs.Add("Y", 50.0);
            tool.Params.Inputs.Add("Name", "EditorTestsRoi");
            tool.Params.ROI = new HRectangle2(20, 30, 0, 40, 10);
            // The editor works on the step that Reload returns, not on tool.
            IProcess loaded = StepFiles.Reload(tool);
            var editor = Open(new CreateFixtureToolEdit((CreateFixtureTool)loaded));
            // The ROI, kept relative to the fixture, is shown where it lies on the image; loading
            // the parameters again (as 加载 does) and taking them back (as Yes does) keeps it.
            ROI shown = editor.inputImageHSmartWindowControl.oRoi;
            // The shown position is origin plus offset: (100 + 20, 50 + 30) = (120, 80), with
            // angle 0.
            Assert.Equal((120.0, 80.0), (shown.X, shown.Y));
            editor.LoadParas();
            Application.DoEvents();
            editor.UpdataInputs();
            var roi = Assert.IsType<HRectangle2>(loaded.Params.ROI);
            // Taking the parameters back stores the offset again as (20, 30), not the shown (120,
            // 80) or a second shift to (140, 110).
            Assert.Equal((20.0, 30.0), (roi.X, roi.Y));
            editor.FindForm().Close();
        }

        [Fact]
        public void RecordEditorAddsRemovesAndDrawsRecords()
        {
            var editor = Open(new RecordToolEdit(new RecordTool()));
            editor.Subject.Params.Inputs.Add("Part", "draft");
            // Three adds and one delete leave two output rows.
            Click(editor, "btnAdd_Click");
            Click(editor, "btnAdd_Click");
            Click(editor, "btnAdd_Click");
            Click(editor, "btnDel_Click");
            // The key typed again in a later row gives its value.
            ((DataGridView)Find(editor, "DataGridInputs")).Rows.Add("Part", "A-17");
            var rows = editor.Controls.Find("pnlOutput", true).Single().Controls.OfType<RecordControl>().ToList();
            Assert.Equal(2, rows.Count);
            // Fills a row's combo boxes in order; the asserts read them as message, a blank one,
            // result, column and row.
            void Set(RecordControl row, params string[] texts)
            {
                var combos = row.Controls[0].Controls.OfType<ComboBox>().ToList();
                for (int i = 0; i < texts.Length; i++) combos[i].Text = texts[i];
            }
            Set(rows[0], "Part", "", "OK", "10", "20");
            Set(rows[1], "ng here", "", "NG", "30", "40");
            // The first message, Part, is an input key, so it is replaced by its latest value
            // A-17. "ng here" is not a key and stays as written, OK maps to 1 and NG to 0.
            Click(editor, "btnRunCode_Click");
            var record = Assert.IsType<MsgRecord>(editor.Subject.Record);
            Assert.Equal(2, record.Msg.Length);
            Assert.Equal(("A-17", 1, 10.0, 20.0), ((string)record.Msg[0], (int)record.Result[0], (double)record.Column[0], (double)record.Row[0]));
            Assert.Equal(("ng here", 0, 30.0, 40.0), ((string)record.Msg[1], (int)record.Result[1], (double)record.Column[1], (double)record.Row[1]));
            editor.FindForm().Close();
        }

        [Fact]
        public void TyreCounterEditorShowsItsOutputs()
        {
            // Opened on a settings file whose folder cannot be made.
            var dialog = Open(EditForm(new List<string> { "轮胎计数", Path.Combine(Path.GetTempFileName(), "轮胎计数.json") }));
            var editor = Assert.IsType<TyreCounterProcessEdit>(dialog.userControl);
            var step = editor.Subject;
            var grid = (DataGridView)Find(editor, "dataGridOutputs");
            Assert.True(grid.Visible && grid.Width > 100 && grid.Height > 100);
            // A value that is not an image is set as input; the run still fills the outputs grid.
            step.InputImage = false;
            Click(editor, "btnRun_Click");
            // The grid rows become a name-to-text map; the run must give eight outputs, with
            // CurrentImageIndex at 1.
            var shown = ((System.Data.DataTable)grid.DataSource).Rows.Cast<System.Data.DataRow>().ToDictionary(r => (string)r[0], r => r[1].ToString());
            Assert.Equal(8, shown.Count);
            Assert.Equal("1", shown["CurrentImageIndex"]);

            // A save that fails shows the error and keeps the dialog open.
            Assert.Equal(2, Answer(dialog.Close, DialogResult.Yes, DialogResult.OK));
            Assert.True(dialog.Visible);
            dialog.Hide();
        }

        [Fact]
        public void GlobalVariablesListNaturallyAndRowsComeAndGo()
        {
            // The global table is static and shared, so it is emptied before the test sets its own
            // three entries.
            IProcess.dicGlobalVars.Clear();
            IProcess.dicGlobalVars["var10"] = "ten";
            IProcess.dicGlobalVars["var2"] = 2;
            IProcess.dicGlobalVars["var1"] = "one";
            string notAFolder = Path.GetTempFileName();
            // The path lies under a temp file rather than a folder, so the later save cannot
            // succeed.
            var form = Open(new GlobalVarForm(Path.Combine(notAFolder, "globals.json")));
            var panel = Find(form, "controlsPanel");
            List<GlobalVarControl> Rows() => panel.Controls.OfType<GlobalVarControl>().OrderBy(r => r.Top).ToList();
            // Rows sort naturally by their digits as var1, var2, var10; a plain string order would
            // put var10 before var2.
            Assert.Equal(new[] { "var1", "var2", "var10" }, Rows().Select(r => r.Key));
            // The value keeps its type: the int 2, not the text "2".
            Assert.Equal(2, Rows()[1].Value);

            // Ticks the delete box on var2's row; Add then appends a row under the default name.
            Rows()[1].Controls[0].Controls.OfType<CheckBox>().Single().Checked = true;
            Click(form, "btnDelete_Click");
            Click(form, "btnAdd_Click");
            Assert.Equal(new[] { "var1", "var10", "全局变量" }, Rows().Select(r => r.Key));
            // After the delete and the add, the rows are laid out again 40 pixels apart.
            Assert.Equal(new[] { 0, 40, 80 }, Rows().Select(r => r.Top));

            // A save that fails shows the error and keeps the form and its rows.
            Assert.Equal(2, Answer(form.Close, DialogResult.Yes, DialogResult.OK));
            Assert.True(form.Visible);
            Assert.Equal(3, Rows().Count);
            form.Hide();
        }

        [Fact]
        public void StepWithoutEditorShowsItsSettingsFile()
        {
            // edit on a file that does not exist yet writes the step's defaults there and shows them.
            string file = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"), "new.json");
            var dialog = Open(EditForm(new List<string> { "创建线段工具", file }));
            // The step has no editor control, so the panel holds only the text box, filled with
            // the file just written.
            Assert.Same(dialog.textBox, dialog.panel.Controls.Cast<Control>().Single());
            Assert.Equal(File.ReadAllText(file), dialog.textBox.Text);
            // The title is the file name without its extension.
            Assert.Equal("new", dialog.Text);

            // Text that is not JSON is not saved: the error shows and the dialog stays open.
            string saved = dialog.textBox.Text;
            // A leading x makes the text invalid JSON, so saving fails and the file keeps its
            // earlier text.
            dialog.textBox.Text = "x" + saved;
            Assert.Equal(2, Answer(dialog.Close, DialogResult.Yes, DialogResult.OK));
            Assert.True(dialog.Visible);
            Assert.Equal(saved, File.ReadAllText(file));
            dialog.Hide();
        }
    }
}
