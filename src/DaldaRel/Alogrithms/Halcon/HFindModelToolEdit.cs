using HalconDotNet;
using LB_VisionControls;
using OpenCvSharp;

namespace DaldaRel.Alogrithms.Halcon
{
    /// <summary>
    /// The editor of HFindModelTool. It shares FindModelToolEdit's layout and its ROI, fixture,
    /// run, output and save handling; what differs is the tool's model types, its inputs, its
    /// template (an HObject) and how the template is created and shown.
    /// </summary>
    public partial class HFindModelToolEdit
    {
        public HFindModelToolEdit(HFindModelTool subject = null) : base(null)
        {
            Subject = subject ?? new HFindModelTool();
        }

        private HFindModelTool Tool => (HFindModelTool)Subject;
        protected override Type ModelTypes => typeof(HFindModelTool.ModelType);
        protected override string ModelTypeName => Tool.ModelID.Type.ToString();

        protected override object ToolImage(Mat mat)
        {
            TAlgorithm.Mat2HObject(mat, out HObject image);
            return image;
        }

        /// <summary>
        /// UpdataInputsUI fills the boxes from Params.Inputs, so it runs again after a load.
        /// </summary>
        public override void LoadParas()
        {
            base.LoadParas();
            UpdataInputsUI();
        }

        /// <summary>
        /// The boxes in the order UpdataInputsUI fills them; box 10 is ResultType in the deformable
        /// layout and SubPixel in the other.
        /// </summary>
        public override void UpdataInputs()
        {
            string[] keys = { "AngleStart", "AngleExtent", "ScaleRMin", "ScaleRMax", "ScaleCMin", "ScaleCMax", "MinScore", "NumMatches", "MaxOverlap",
                cmbModelType.Text == nameof(HFindModelTool.ModelType.局部变形模板) ? "ResultType" : "SubPixel", "NumLevels", "Greediness", "MinCount", "MaxCount", "ModelMask" };
            TextBox[] boxes = { dtxtInputParam1, dtxtInputParam2, dtxtInputParam3, dtxtInputParam4, dtxtInputParam5, dtxtInputParam6, dtxtInputParam7, dtxtInputParam8,
                dtxtInputParam9, dtxtInputParam10, dtxtInputParam11, dtxtInputParam12, dtxtInputParam13, dtxtInputParam14, dtxtInputParam15 };
            for (int i = 0; i < keys.Length; i++)
                Subject.Params.Inputs[keys[i]] = boxes[i].Text;
            UpdataRoi();
        }

        /// <summary>
        /// Creates the template of the chosen type from the rectangle drawn on the template image,
        /// with the creation parameters of the 模板参数 page and the search's mean filter.
        /// </summary>
        protected override void btnSaveModel_Click(object sender, EventArgs e)
        {
            try
            {
                if (!(InputImage is HObject image) || !(createModelImageHSmartWindowControl.oRoi is HRectangle2 rect)
                    || !Enum.TryParse(cmbModelType.Text, out HFindModelTool.ModelType type))
                    throw new InvalidOperationException("没有图像、模板区域或模板类型");
                HOperatorSet.GenRectangle2(out HObject region, rect.Row, rect.Column, rect.Phi, rect.SemiLength1, rect.SemiLength2);
                HOperatorSet.ReduceDomain(image, region, out HObject reduced);
                HOperatorSet.CropDomain(reduced, out HObject template);
                double Number(TextBox box) => ProcessParams.ConvertToDouble(box.Text);
                if (Tool.CreateModel(template, type, dtxtModelParam1.Text, Number(dtxtModelParam3), Number(dtxtModelParam4), dtxtModelParam2.Text,
                    Number(dtxtModelParam5), Number(dtxtModelParam6), "auto", Number(dtxtModelParam7), Number(dtxtModelParam8), "auto",
                    dtxtModelParam9.Text, dtxtModelParam10.Text, dtxtModelParam11.Text, (int)Number(dtxtModelParam12), (int)Number(dtxtInputParam15)))
                {
                    parasTabControl.SelectedTab = tabPageRunParas;
                    ShowModel();
                }
            }
            catch (Exception ex)
            {
                string msg = "创建模板失败,原因是:" + ex.Message;
                lblMsg.Text = msg.Length > 50 ? msg.Substring(0, 50) : msg;
                lblMsgToolTip.SetToolTip(BtmStatusStrip, msg);
            }
        }

        protected override void ShowModel()
        {
            try
            {
                if (Tool.ModelID.Width > 0)
                {
                    modelImageHSmartWindowControl.ClearObj();
                    modelImageHSmartWindowControl.ShowHoImage(Tool.ModelID.hoImage, true);
                    modelImageHSmartWindowControl.ShowMsg("创建模板成功");
                }
            }
            catch
            {
            }
        }
    }
}
