/*
 * Editor logic for a template-matching tool that cuts a template out of an input image and hands
 * it to FindModelTool. The create button shows the input image and places a default rotated
 * rectangle for the user to adjust. The save button then reads that rectangle, cuts the template
 * out, converts it to a grey Mat and passes it with the typed parameters to CreateModel. On
 * success, the stored model's image is shown. ShowModel also redraws the model when the editor is
 * resized, and the virtual members let a derived editor swap the model types and the image form.
 */
using System;
using System.Windows.Forms;

using OpenCvSharp;
using HalconDotNet;

namespace DaldaRel.Alogrithms.OpenCvSharp
{
    public partial class FindModelToolEdit : TAlgorithmEdit
    {
        /// <summary>
        /// Acts only when InputImage() yields a Halcon HObject; with any other input the click does
        /// nothing, and no ROI exists for the save step.
        /// </summary>
        private void btnCreateModel_Click(object sender, EventArgs e)
        {
            //从连接算法中获取图像
            if (InputHImage() is HObject ho_Image)
            {
                imgTabControl.SelectedTab = tabPageModelImage;
                HTuple width = new HTuple(), height = new HTuple();
                HOperatorSet.GetImageSize(ho_Image, out width, out height);
                createModelImageHSmartWindowControl.ShowHoImage(ho_Image, true);
                createModelImageHSmartWindowControl.bAollowDraw = true;
                // The default ROI sits at the image centre with half-size semi-lengths. For a
                // 640x480 image the arguments are 320, 240, angle 0, then 160 and 120.
                createModelImageHSmartWindowControl.oRoi = new LB_VisionControls.HRectangle2(width.TupleReal() / 2, height.TupleReal() / 2, 0, width.TupleReal() / 4, height.TupleReal() / 4);
            }
        }

        protected virtual void btnSaveModel_Click(object sender, EventArgs e)
        {
            // A failure ends in the catch below, which tells the user in the status bar;
            // "创建模板成功" on the template image tells of success.
            try
            {
                //从连接算法中获取图像
                if (InputImage != null && InputImage is Mat)
                {
                    // Nothing happens unless InputImage is a Mat and the combo text parses as a
                    // ModelType name.
                    double score = 0.0;
                    FindModelTool.ModelType modeltype;
                    if (Enum.TryParse(cmbModelType.Text, out modeltype))
                    {
                        string numLevels = dtxtModelParam1.Text;
                        string angleStep = dtxtModelParam2.Text;
                        double angleStart = Convert.ToDouble(dtxtModelParam3.Text);
                        double angleExtent = Convert.ToDouble(dtxtModelParam4.Text);
                        double scaleRMin = Convert.ToDouble(dtxtModelParam5.Text);
                        double scaleRMax = Convert.ToDouble(dtxtModelParam6.Text);
                        double scaleCMin = Convert.ToDouble(dtxtModelParam7.Text);
                        double scaleCMax = Convert.ToDouble(dtxtModelParam8.Text);
                        string optimization = dtxtModelParam9.Text;
                        string metric = dtxtModelParam10.Text;
                        string contrast = dtxtModelParam11.Text;
                        // Convert.ToInt16 accepts only -32768 to 32767; a larger value throws an
                        // OverflowException and lands in the outer catch.
                        int minContrast = Convert.ToInt16(dtxtModelParam12.Text);


                        //根据Roi获取结果区域
                        LB_VisionControls.HRectangle2 hRectangle2 = (LB_VisionControls.HRectangle2)createModelImageHSmartWindowControl.oRoi;
                        HObject ho_Rectangle = new HObject();
                        // If oRoi is null or not an HRectangle2, reading it throws. The outer
                        // catch then ends the save with its message, which happens when no ROI was
                        // set up first.
                        HOperatorSet.GenRectangle2(out ho_Rectangle, hRectangle2.Row, hRectangle2.Column, hRectangle2.Phi, hRectangle2.SemiLength1, hRectangle2.SemiLength2);


                        Mat mat = (Mat)(InputImage);
                        HObject ho_Image = new HObject();
                        // The Mat is converted to a Halcon object so the ROI cut below can be done
                        // with HOperatorSet.
                        TAlgorithm.Mat2HObject(mat, out ho_Image);
                        HTuple channels = new HTuple();
                        using (HDevDisposeHelper dh = new HDevDisposeHelper())
                        {
                            try
                            {
                                // Multi-channel input is turned into one grey channel before the
                                // template is cut. Errors in this block are swallowed and the
                                // image goes on as it is.
                                HOperatorSet.CountChannels(ho_Image, out channels);
                                if (channels.TupleInt() != 1)
                                    HOperatorSet.Rgb1ToGray(ho_Image, out ho_Image);

                                HOperatorSet.CountChannels(ho_Image, out channels);
                                if (channels.TupleInt() != 1)
                                    HOperatorSet.Rgb1ToGray(ho_Image, out ho_Image);
                            }
                            catch
                            {
                            }
                        }
                        HObject ho_TemplateImage;
                        // ReduceDomain keeps only the pixels inside the rotated rectangle.
                        // CropDomain then trims the image to that domain's enclosing box, so a
                        // rotated ROI yields an axis-aligned template larger than the rectangle.
                        HOperatorSet.ReduceDomain(ho_Image, ho_Rectangle, out ho_TemplateImage);
                        HOperatorSet.CropDomain(ho_TemplateImage, out ho_TemplateImage);

                        Mat templateMat;
                        TAlgorithm.HObject2Mat(ho_TemplateImage, out templateMat);

                        bool created = false;
                        switch (modeltype)
                        {
                            case FindModelTool.ModelType.金字塔模板:
                                // The two "auto" arguments sit after each scale range and take the
                                // place of the row and column scale steps.
                                created = ((FindModelTool)(Subject)).CreateModel(templateMat, modeltype, numLevels, angleStart, angleExtent, angleStep, scaleRMin, scaleRMax, "auto", scaleCMin, scaleCMax, "auto", optimization, metric, contrast, minContrast);
                                break;
                            default:
                                created = ((FindModelTool)(Subject)).CreateModel(templateMat, modeltype, numLevels, angleStart, angleExtent, angleStep, scaleRMin, scaleRMax, "auto", scaleCMin, scaleCMax, "auto", optimization, metric, contrast, minContrast);
                                break;
                        }
                        // If CreateModel returns false, nothing is displayed and no message
                        // appears.
                        if (created)
                        {
                            HObject ho_Contours = new HObject();

                            parasTabControl.SelectedTab = tabPageRunParas;
                            HObject hoImage;
                            // ModelID.hoImage is converted from Mat to HObject for the Halcon
                            // window.
                            TAlgorithm.Mat2HObject(((FindModelTool)(Subject)).ModelID.hoImage, out hoImage);
                            modelImageHSmartWindowControl.ShowHoImage(hoImage, true);
                            modelImageHSmartWindowControl.DispObj(ho_Contours);

                            modelImageHSmartWindowControl.ShowMsg("创建模板成功");
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                string msg = "创建模板失败,原因是:" + ex.Message;
                // The status label shows at most the first 50 characters; the full text stays in
                // the tooltip.
                lblMsg.Text = msg.Length > 50 ? msg.Substring(0, 50) : msg;
                lblMsgToolTip.SetToolTip(BtmStatusStrip, msg);
            }
        }

        /// <summary>
        /// The given model is assigned to the tool first, even when null, so the tool's model is
        /// replaced before any display check. Exceptions are ignored.
        /// </summary>
        public void ShowModel(OModel ModelID)
        {
            try
            {
                ((FindModelTool)(Subject)).ModelID = ModelID;
                // A null model, or one of width zero, leaves the window as it was.
                if (ModelID != null && ModelID.Width > 0)
                {
                    HObject ho_Contours;
                    HOperatorSet.GenEmptyObj(out ho_Contours);
                    // Clearing first removes overlays drawn for an earlier model.
                    modelImageHSmartWindowControl.ClearObj();
                    HObject hoImage;
                    TAlgorithm.Mat2HObject(ModelID.hoImage, out hoImage);
                    modelImageHSmartWindowControl.ShowHoImage(hoImage, true);
                    modelImageHSmartWindowControl.DispObj(ho_Contours);
                    modelImageHSmartWindowControl.ShowMsg("创建模板成功");
                }
            }
            catch
            {
            }
        }

        private void FindModelToolEdit_SizeChanged(object sender, EventArgs e)
        {
            // Redrawing on resize makes the model image fit the new window size.
            ShowModel();
        }

        // What differs between the template tools; HFindModelToolEdit overrides these for HFindModelTool.
        protected virtual Type ModelTypes => typeof(FindModelTool.ModelType);
        /// <summary>
        /// This reads ModelID.Type directly, so it throws while the tool holds no model.
        /// </summary>
        protected virtual string ModelTypeName => ((FindModelTool)Subject).ModelID.Type.ToString();
        protected virtual void ShowModel() => ShowModel(((FindModelTool)Subject).ModelID);
        /// <summary>A loaded grey image in the form the tool takes.</summary>
        protected virtual object ToolImage(Mat mat) => mat;

        private void cmbModelType_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Changing the model type rebuilds the parameter inputs through UpdataInputsUI.
            UpdataInputsUI();
        }

        protected override void Dispose(bool disposing)
        {
            // Designer components are freed only on an explicit dispose, not from a finalizer.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
    }
}
