using System.ComponentModel;
using System.Reflection;
using HalconDotNet;
using LB_VisionControls;
using OpenCvSharp;

namespace DaldaRel.Alogrithms
{
    /// <summary>
    /// Base of the step editors. It owns the two image windows (each editor docks them into its
    /// own panels), the message tooltip and the step being edited, and gives the tool-strip and
    /// ROI handlers the designers wire; editors override what they show differently.
    /// </summary>
    public class TAlgorithmEdit : UserControl
    {
        public UserHSmartWindowControl inputImageHSmartWindowControl = new UserHSmartWindowControl();
        public UserHSmartWindowControl recordImageHSmartWindowControl = new UserHSmartWindowControl();
        public ToolTip lblMsgToolTip = new ToolTip();

        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public IProcess Subject { get; set; }

        /// <summary>
        /// The step's input image. Setting it hands it to the step and shows it in the input window.
        /// </summary>
        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public object InputImage
        {
            get => Subject?.InputImage;
            set
            {
                if (Subject != null) Subject.InputImage = value;
                if (ToHImage(value) is HObject hImage)
                    inputImageHSmartWindowControl.ShowHoImage(hImage, true);
            }
        }

        /// <summary>
        /// The input image as a HALCON image for the windows: a Mat is converted, an HObject is
        /// taken as it is.
        /// </summary>
        protected HObject InputHImage() => ToHImage(InputImage);

        private static HObject ToHImage(object image)
        {
            if (image is Mat mat && !mat.Empty())
            {
                TAlgorithm.Mat2HObject(mat, out HObject converted);
                return converted;
            }
            return image as HObject;
        }

        public string Msg => Subject?.Msg ?? string.Empty;

        /// <summary>
        /// Pushes the controls into the step and runs it; returns when Result and Record are final.
        /// </summary>
        public void Run()
        {
            UpdataInputs();
            Subject.Run();
        }

        public virtual void LoadParas() { }

        public virtual void UpdataInputs() { }

        public virtual void UpdataOutputs() { }

        public virtual void btnRun_Click(object sender, EventArgs e)
        {
            Run();
            UpdataOutputs();
        }

        public virtual void btnLoadImage_Click(object sender, EventArgs e)
        {
            using (var dialog = new OpenFileDialog { Filter = "Image Files (*.png;*.jpg;*.jpeg;*.bmp)|*.png;*.jpg;*.jpeg;*.bmp|All Files (*.*)|*.*" })
            {
                if (dialog.ShowDialog() != DialogResult.OK) return;
                HOperatorSet.ReadImage(out HObject image, dialog.FileName);
                InputImage = image;
            }
        }

        /// <summary>
        /// The chosen file name becomes the step's name; Save gets its folder.
        /// </summary>
        public virtual void btnSaveParas_Click(object sender, EventArgs e)
        {
            UpdataInputs();
            using (var dialog = new SaveFileDialog { Title = "保存文件", InitialDirectory = Application.StartupPath, Filter = "文本文件 (*.json)|*.json|所有文件 (*.*)|*.*", FileName = $"{Subject.strProcessName}.json" })
            {
                if (dialog.ShowDialog() != DialogResult.OK) return;
                Subject.strProcessName = Path.GetFileNameWithoutExtension(dialog.FileName);
                Subject.Save(Path.GetDirectoryName(dialog.FileName));
            }
        }

        public virtual void btnLoadParas_Click(object sender, EventArgs e)
        {
            using (var dialog = new OpenFileDialog { Title = "加载文件", InitialDirectory = Application.StartupPath, Filter = "文本文件 (*.json)|*.json|所有文件 (*.*)|*.*" })
            {
                if (dialog.ShowDialog() == DialogResult.OK && Subject.Load(LoadPath(Subject, dialog.FileName)))
                    LoadParas();
            }
        }

        /// <summary>
        /// The path the step's Load takes for a settings file: the template tools keep theirs in a
        /// folder of their own, dir\Name\Name.json, and load it from dir\Name.json.
        /// </summary>
        public static string LoadPath(IProcess step, string file) =>
            (step is OpenCvSharp.FindModelTool || step is Halcon.HFindModelTool) && Path.GetFileName(Path.GetDirectoryName(file)) == Path.GetFileNameWithoutExtension(file)
                ? Path.GetDirectoryName(file) + ".json" : file;

        /// <summary>
        /// Puts a default shape of the chosen kind in the middle of the input image (None clears it);
        /// a shape of the same kind already drawn is kept.
        /// </summary>
        public virtual void cmbTypeRoi_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (!Enum.TryParse((sender as Control)?.Text, out RoiType type)) return;
            double w = 640, h = 480;
            if (InputImage is HObject hImage && hImage.IsInitialized())
            {
                HOperatorSet.GetImageSize(hImage, out HTuple width, out HTuple height);
                w = width.D; h = height.D;
            }
            else if (InputImage is Mat mat && !mat.Empty())
            {
                w = mat.Width; h = mat.Height;
            }
            ROI roi = inputImageHSmartWindowControl.oRoi;
            switch (type)
            {
                case RoiType.Rect2:
                case RoiType.Rectangle1:
                    if (!(roi is HRectangle2)) inputImageHSmartWindowControl.oRoi = new HRectangle2(w / 2, h / 2, 0, w / 4, h / 4);
                    break;
                case RoiType.Circle:
                    if (!(roi is HCircle)) inputImageHSmartWindowControl.oRoi = new HCircle(w / 2, h / 2, Math.Min(w, h) / 8);
                    break;
                case RoiType.Segment:
                    if (!(roi is HSegment)) inputImageHSmartWindowControl.oRoi = new HSegment(w / 4, h / 2, w * 3 / 4, h / 2);
                    break;
                default:
                    inputImageHSmartWindowControl.oRoi = null;
                    break;
            }
        }

        /// <summary>
        /// Hands the chosen fixture to the step; the empty entry means no fixture.
        /// </summary>
        public virtual void cmbFixture_SelectedIndexChanged(object sender, EventArgs e)
        {
            string name = (sender as Control)?.Text;
            Subject.Params.Fixture = !string.IsNullOrEmpty(name) && IProcess.dicFixtures.TryGetValue(name, out Fixture fixture) ? fixture : new Fixture();
        }

        public virtual void ckbDrawRoi_CheckedChanged(object sender, EventArgs e)
        {
            inputImageHSmartWindowControl.bAollowDraw = (sender as CheckBox)?.Checked == true;
        }

        public void ShowToolTip(Control control, string text)
        {
            lblMsgToolTip.Show(text, control, 0, control.Height, 5000);
        }

        /// <summary>
        /// Removes the MouseHover handlers of every child control, so a panel refilled for another
        /// model type does not show the old tooltips too.
        /// </summary>
        public void ClearAllEventHandlers()
        {
            // The event key is EventMouseHover on .NET Framework and MouseHoverEvent on Mono.
            FieldInfo field = typeof(Control).GetField("EventMouseHover", BindingFlags.Static | BindingFlags.NonPublic)
                ?? typeof(Control).GetField("MouseHoverEvent", BindingFlags.Static | BindingFlags.NonPublic);
            PropertyInfo events = typeof(Component).GetProperty("Events", BindingFlags.Instance | BindingFlags.NonPublic);
            if (field == null) return;
            object key = field.GetValue(null);
            void Clear(Control parent)
            {
                foreach (Control control in parent.Controls)
                {
                    ((EventHandlerList)events.GetValue(control, null))[key] = null;
                    Clear(control);
                }
            }
            Clear(this);
        }
    }
}
