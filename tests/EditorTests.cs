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

namespace DaldaRel.Tests
{
    /// <summary>
    /// The editors and dialogs, opened as the host opens them and driven through the handlers
    /// their buttons call (file dialogs and the closing question are modal, so those are left out).
    /// </summary>
    public class EditorTests
    {
        static IProcess Create(string name) => (IProcess)IProcess.GetExecutingAssembly().CreateInstance(IProcess.dicProcesses[name]);

        /// <summary>Shows the control in a form (or the form) and lets its Load and queued work run.</summary>
        static T Open<T>(T control) where T : Control
        {
            Form form = control as Form ?? new Form { ClientSize = new System.Drawing.Size(1000, 650) };
            if (form != (Control)control) form.Controls.Add(control);
            form.Show();
            Application.DoEvents();
            return control;
        }

        /// <summary>Calls a handler the way its button does, then lets the queued display work run.</summary>
        static void Click(object target, string handler)
        {
            var flags = System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic;
            (target.GetType().GetMethod(handler, flags) ?? target.GetType().BaseType.GetMethod(handler, flags)).Invoke(target, new object[] { null, EventArgs.Empty });
            Application.DoEvents();
        }

        static Control Find(Control parent, string name) => parent.Controls.Find(name, true).Single();

        [Theory]
        [InlineData("OpenCvSharp_模板匹配工具", typeof(FindModelToolEdit))]
        [InlineData("Halcon2D_模板匹配工具", typeof(HFindModelToolEdit))]
        public void TemplateEditorTeachesRunsAndTakesAFixture(string name, Type editorType)
        {
            var fixture = new Fixture { strName = "EditorTestsFixture" };
            IProcess.dicFixtures[fixture.strName] = fixture;
            IProcess step = Create(name);
            var dialog = Open(new ProcessEditForm(step, ""));
            var editor = Assert.IsAssignableFrom<FindModelToolEdit>(dialog.userControl);
            Assert.Equal(editorType, editor.GetType());
            Assert.Same(dialog.panel, editor.Parent);

            // A grey field with an L-shaped bright part whose bounding box is centred at (150, 120).
            var image = new Mat(240, 320, MatType.CV_8UC1, Scalar.All(40));
            Cv2.Rectangle(image, new Rect(120, 90, 60, 20), Scalar.All(220), -1);
            Cv2.Rectangle(image, new Rect(120, 90, 20, 60), Scalar.All(220), -1);
            TAlgorithm.Mat2HObject(image, out HObject hImage);
            editor.InputImage = step is HFindModelTool ? hImage : image;

            Click(editor, "btnCreateModel_Click");
            editor.createModelImageHSmartWindowControl.oRoi = new HRectangle2(150, 120, 0, 80, 80);
            Click(editor, "btnSaveModel_Click");
            Find(editor, "dtxtInputParam7").Text = "0.7";
            Click(editor, "btnRun_Click");

            Assert.True(step.Result, step.Msg);
            Assert.Equal("0.7", step.Params.Inputs["MinScore"]);
            Assert.Equal(1, Convert.ToInt32(step.Params.Outputs["Count"]));
            Assert.InRange(((List<double>)step.Params.Outputs["CenterX"])[0], 149, 151);
            Assert.InRange(((List<double>)step.Params.Outputs["CenterY"])[0], 119, 121);
            Assert.Equal(ProcessParams.ConvertToString(step.Params.Outputs["CenterX"]), Find(editor, "dtxtCenterX").Text);

            ((ComboBox)Find(editor, "cmbFixture")).SelectedItem = fixture.strName;
            Assert.Same(fixture, step.Params.Fixture);
            dialog.Close();
        }
    }
}
