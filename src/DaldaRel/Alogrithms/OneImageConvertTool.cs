/*
 * Converts one input image between the System.Drawing Bitmap, HALCON HObject and OpenCV Mat forms,
 * then can reduce the result to gray or to one RGB or HSV channel with a linear gray-value scale.
 * The constructor registers string-keyed entries in Params.Inputs, and TAlgorithmMain reads its
 * formats and scale factors from them. A run converts InputImage into OutputImage under a lock,
 * passes that through ReduceDomainImage into a local, post-processes the local according to the
 * output format, and writes it back to OutputImage. Every exit sets Msg and Result, and the
 * finally block marks the run completed.
 */
using HalconDotNet;
using LB_SmartVisionCommon;
using OpenCvSharp;
using OpenCvSharp.Extensions;
using System;
using System.Collections.Concurrent;
using System.Text.Json.Serialization;
using System.Text.Json;
using System.Windows.Forms;
using Newtonsoft.Json;
using System.Drawing;
using static System.Collections.Specialized.BitVector32;

namespace DaldaRel.Alogrithms
{
    /// <summary>
    /// Algorithm node run through TAlgorithmMain; it uses InputImage, OutputImage, Params, Msg,
    /// Result, Record, bCompleted and the Bitmap2HObject, HObject2Bitmap, HObject2Mat and
    /// Mat2HObject helpers, none of which it declares itself.
    /// </summary>
    public class OneImageConvertTool : TAlgorithm
    {

        /// <summary>
        /// Names for the input and output format parameters; those strings are parsed into this
        /// enum by name, case-sensitively, so "Mat" matches but "mat" fails the run.
        /// </summary>
        public enum ImageType
        {
            /// <summary>
            /// Bitmap 图片
            /// </summary>
            Bitmap,

            /// <summary>
            /// HObject图片
            /// </summary>
            HObject,

            /// <summary>
            /// Mat图片
            /// </summary>
            Mat
        }

        /// <summary>
        /// None turns post-processing off even when its flag is set, Gray reduces to one gray
        /// plane, and the other members pick one plane of the RGB image or of its HSV conversion.
        /// </summary>
        public enum PixelType
        {
            /// <summary>
            /// 未知
            /// </summary>
            None,

            /// <summary>
            /// 灰度
            /// </summary>
            Gray,

            /// <summary>
            /// R通道
            /// </summary>
            ChannelR,

            /// <summary>
            /// G通道
            /// </summary>
            ChannelG,

            /// <summary>
            /// B通道
            /// </summary>
            ChannelB,

            /// <summary>
            /// H通道
            /// </summary>
            ChannelH,

            /// <summary>
            /// S通道
            /// </summary>
            ChannelS,

            /// <summary>
            /// V通道
            /// </summary>
            ChannelV
        }

        /// <summary>
        /// Registers every parameter TAlgorithmMain reads, under the same string keys, so a key
        /// renamed here must be renamed there too; the defaults convert a Bitmap to an HObject with
        /// post-processing off, and slope 1 with intercept 0 make the scaling an identity.
        /// </summary>
        public OneImageConvertTool()
        {
            strProcessClass = "DaldaRel.Alogrithms.OneImageConvertTool";
            strProcessName = "单图像处理工具";
            Params.Inputs.Add("输入格式", "Bitmap");
            Params.Inputs.Add("输出格式", "HObject");
            Params.Inputs.Add("是否后处理", false);
            Params.Inputs.Add("后处理格式", "Gray");
            // On the HObject path these feed ScaleImage as g' = g * slope + intercept; for example
            // slope 2 and intercept -10 map a gray value of 60 to 110.
            Params.Inputs.Add("斜率", 1.0D);
            Params.Inputs.Add("截距", 0.0D);
        }

        /// <summary>
        /// Any failed check returns early with Result false. Conversion writes OutputImage inside
        /// the lock, cropping and post-processing then work on the local image, and OutputImage
        /// takes that local only at the end. Exceptions from any step reach the outer catch, which
        /// clears OutputImage.
        /// </summary>
        public override void TAlgorithmMain()
        {
            HObject ho_ConvertImage1;
            HOperatorSet.GenEmptyObj(out ho_ConvertImage1);

            HObject ho_ConvertImage2;
            HOperatorSet.GenEmptyObj(out ho_ConvertImage2);

            try
            {
                // A missing input ends the run before Record is replaced and before any parameter
                // is parsed; the finally block still runs.
                if (this.InputImage == null)
                {
                    this.Msg = "输入图片为空";
                    this.Result = false;
                    AsyncLogHelper.Error(Msg);
                    return;
                }

                // Replaces the previous run's record object, so each run starts with a new one.
                this.Record = new ObjectRecord();

                // Convert.ToBoolean accepts the stored bool and strings such as "True"; a value it
                // cannot convert throws and is reported by the outer catch.
                bool bPost = Convert.ToBoolean(this.Params.Inputs["是否后处理"]);
                // Enum.TryParse also accepts numeric strings, including undefined ones: "Bitmap"
                // gives ImageType.Bitmap, "2" gives ImageType.Mat, and "7" parses to an unnamed
                // value that reaches the default branch of the input switch below.
                if (!Enum.TryParse(ProcessParams.ConvertToString(this.Params.Inputs["输入格式"]), out ImageType eInputImageType))
                {
                    this.Msg = "输入格式不存在";
                    this.Result = false;
                    AsyncLogHelper.Error(Msg);
                    return;
                }

                // Same parsing rules as the input format; an undefined number passes here and is
                // then turned away by the default branches of the inner conversion switches.
                if (!Enum.TryParse(ProcessParams.ConvertToString(this.Params.Inputs["输出格式"]), out ImageType eOutputImageType))
                {
                    this.Msg = "输出格式不存在";
                    this.Result = false;
                    AsyncLogHelper.Error(Msg);
                    return;
                }

                // Parsed even when post-processing is off, so an invalid name fails the run
                // whatever the flag says.
                if (!Enum.TryParse(ProcessParams.ConvertToString(this.Params.Inputs["后处理格式"]), out PixelType ePostProcess))
                {
                    this.Msg = "后处理格式不存在";
                    this.Result = false;
                    AsyncLogHelper.Error(Msg);
                    return;
                }

                // Filled by ReduceDomainImage and then by each post-processing step; whatever it
                // holds last becomes OutputImage.
                object image;
                // Locking the input serializes the conversion with any other code that locks the
                // same instance; cropping and post-processing run after release and work on the
                // converted output, never on InputImage.
                lock (this.InputImage)
                {
                    // The declared input format must match the runtime type of InputImage; on a
                    // mismatch the as-cast gives null and the run fails with the actual type in
                    // Msg.
                    switch (eInputImageType)
                    {
                        case ImageType.Bitmap:
                            Bitmap bmp = this.InputImage as Bitmap;
                            if (bmp != null)
                            {
                                switch (eOutputImageType)
                                {
                                    case ImageType.Bitmap:
                                        // 注意克隆，避免修改原始数据
                                        this.OutputImage = bmp.Clone();
                                        break;
                                    case ImageType.HObject:
                                        // Bitmap转HObject
                                        HObject hbmp;
                                        // The conversion helper builds the HObject, which becomes
                                        // the output directly.
                                        Bitmap2HObject(bmp, out hbmp);
                                        OutputImage = hbmp;
                                        break;
                                    case ImageType.Mat:
                                        // Bitmap转Mat
                                        OutputImage = BitmapConverter.ToMat(bmp);
                                        break;
                                    default:
                                        this.Msg = "不支持的输出格式";
                                        this.Result = false;
                                        return;
                                }
                            }
                            else
                            {
                                // Format mismatches and unsupported outputs inside this switch
                                // return without logging, unlike the parse failures above.
                                this.Msg = $"输入图片格式为{this.InputImage.GetType()},不是Bitmap格式";
                                this.Result = false;
                                return;
                            }
                            break;
                        case ImageType.HObject:
                            HObject ho = this.InputImage as HObject;
                            if (ho != null)
                            {
                                switch (eOutputImageType)
                                {
                                    case ImageType.Bitmap:
                                        Bitmap bmpTemp;
                                        HObject2Bitmap(ho, out bmpTemp);
                                        OutputImage = bmpTemp;
                                        break;
                                    case ImageType.HObject:
                                        // CopyObj(1, -1) copies every object of the input from
                                        // index 1 on, so the output gets its own HALCON object.
                                        OutputImage = ho.CopyObj(1,-1);
                                        break;
                                    case ImageType.Mat:
                                        Mat mat1;
                                        HObject2Mat(ho, out mat1);
                                        OutputImage = mat1;
                                        break;
                                    default:
                                        this.Msg = "不支持的输出格式";
                                        this.Result = false;
                                        return;
                                }
                            }
                            else
                            {
                                this.Msg = $"输入图片格式为{this.InputImage.GetType()},不是HObject格式";
                                this.Result = false;
                                return;
                            }
                            break;
                        case ImageType.Mat:
                            Mat mat = this.InputImage as Mat;
                            if (mat != null)
                            {
                                switch (eOutputImageType)
                                {
                                    case ImageType.Bitmap:
                                        // ToBitmap creates a new Bitmap from the Mat.
                                        OutputImage = mat.ToBitmap();
                                        break;
                                    case ImageType.HObject:
                                        HObject hmat;
                                        Mat2HObject(mat, out hmat);
                                        OutputImage = hmat;
                                        break;
                                    case ImageType.Mat:
                                        // Mat.Clone is a deep copy, so later changes to the output
                                        // leave the input Mat as it was.
                                        OutputImage = mat.Clone();
                                        break;
                                    default:
                                        this.Msg = "不支持的输出格式";
                                        this.Result = false;
                                        return;
                                }
                            }
                            else
                            {
                                this.Msg = $"输入图片格式为{this.InputImage.GetType()},不是Mat格式";
                                this.Result = false;
                                return;
                            }
                            break;
                        // Reached only by an undefined numeric format from Enum.TryParse, since
                        // each of the three named values has its own case.
                        default:
                            this.Msg = "不支持的输入格式";
                            this.Result = false;
                            AsyncLogHelper.Error(Msg);
                            return;
                    }
                }

                // The converted image goes to ReduceDomainImage, which fills image through the ref
                // parameter; if it returns false, the run ends with OutputImage still holding the
                // uncropped conversion.
                image = null;
                if (!this.ReduceDomainImage(this.OutputImage, ref image))
                {
                    Msg = "裁剪区域失败";
                    this.Result = false;
                    AsyncLogHelper.Error(Msg);
                    return;
                }

                // Otherwise image goes to OutputImage as ReduceDomainImage returned it. The branch
                // follows the output format because that is the type image is expected to have
                // after conversion.
                if (bPost && ePostProcess != PixelType.None)
                {
                    // Read only when post-processing runs, so a non-numeric slope or intercept
                    // fails the run only then, through the outer catch.
                    double slope = Convert.ToDouble(this.Params.Inputs["斜率"]);
                    double intercept = Convert.ToDouble(this.Params.Inputs["截距"]);
                    // Receive the planes Decompose3 and TransFromRgb produce but the case does not
                    // want; each call overwrites them.
                    HObject ho_Discard1, ho_Discard2;

                    switch (eOutputImageType)
                    {
                        // HALCON path: each case scales the extracted plane with slope and
                        // intercept. If image is not an HObject, or a channel case gets an image
                        // without three channels, image stays as cropped and the run still
                        // succeeds.
                        case ImageType.HObject:
                            switch (ePostProcess)
                            {
                                case PixelType.Gray:
                                    HObject hoGray = image as HObject;
                                    if (hoGray != null)
                                    {
                                        // Rgb1ToGray gives a single-channel image that ScaleImage
                                        // rescales in place; slope 0.5 and intercept 0 turn a gray
                                        // value of 200 into 100.
                                        HOperatorSet.Rgb1ToGray(hoGray, out HObject ho_GrayImage);
                                        HOperatorSet.ScaleImage(ho_GrayImage, out ho_GrayImage, slope, intercept);
                                        image = ho_GrayImage;
                                    }
                                    break;
                                case PixelType.ChannelR:
                                    HObject hoColorR = image as HObject;
                                    if (hoColorR != null)
                                    {
                                        HOperatorSet.CountChannels(hoColorR, out HTuple hChannels);
                                        // Images with one or four channels skip the split and keep
                                        // their cropped form.
                                        if (hChannels.I == 3)
                                        {
                                            // Decompose3 returns planes in channel order, so for
                                            // an RGB image the first output is red.
                                            HOperatorSet.Decompose3(hoColorR, out HObject ho_ChannelR, out ho_Discard1, out ho_Discard2);
                                            HOperatorSet.ScaleImage(ho_ChannelR, out ho_ChannelR, slope, intercept);
                                            image = ho_ChannelR;
                                        }
                                    }
                                    break;
                                case PixelType.ChannelG:
                                    HObject hoColorG = image as HObject;
                                    if (hoColorG != null)
                                    {
                                        HOperatorSet.CountChannels(hoColorG, out HTuple hChannels);
                                        if (hChannels.I == 3)
                                        {
                                            // Green is the second Decompose3 output; the discard
                                            // variables only fill the unused first and third
                                            // slots.
                                            HOperatorSet.Decompose3(hoColorG, out ho_Discard2, out HObject ho_ChannelG, out ho_Discard1);
                                            HOperatorSet.ScaleImage(ho_ChannelG, out ho_ChannelG, slope, intercept);
                                            image = ho_ChannelG;
                                        }
                                    }
                                    break;
                                case PixelType.ChannelB:
                                    HObject hoColorB = image as HObject;
                                    if (hoColorB != null)
                                    {
                                        HOperatorSet.CountChannels(hoColorB, out HTuple hChannels);
                                        if (hChannels.I == 3)
                                        {
                                            // Blue is the third Decompose3 output.
                                            HOperatorSet.Decompose3(hoColorB, out ho_Discard1, out ho_Discard2, out HObject ho_ChannelB);
                                            HOperatorSet.ScaleImage(ho_ChannelB, out ho_ChannelB, slope, intercept);
                                            image = ho_ChannelB;
                                        }
                                    }
                                    break;
                                case PixelType.ChannelH:
                                    HObject hoColorH = image as HObject;
                                    if (hoColorH != null)
                                    {
                                        HOperatorSet.CountChannels(hoColorH, out HTuple hChannels);
                                        if (hChannels.I == 3)
                                        {
                                            // TransFromRgb with "hsv" returns hue, saturation and
                                            // value in that order; this case keeps the first, hue.
                                            HOperatorSet.Decompose3(hoColorH, out HObject ho_ImageR, out HObject ho_ImageG, out HObject ho_ImageB);
                                            HOperatorSet.TransFromRgb(ho_ImageR, ho_ImageG, ho_ImageB, out HObject ho_TransImage, out ho_Discard2, out ho_Discard1, "hsv");
                                            HOperatorSet.ScaleImage(ho_TransImage, out ho_TransImage, slope, intercept);
                                            image = ho_TransImage;
                                        }
                                    }
                                    break;
                                case PixelType.ChannelS:
                                    HObject hoColorS = image as HObject;
                                    if (hoColorS != null)
                                    {
                                        HOperatorSet.CountChannels(hoColorS, out HTuple hChannels);
                                        if (hChannels.I == 3)
                                        {
                                            HOperatorSet.Decompose3(hoColorS, out HObject ho_ImageR, out HObject ho_ImageG, out HObject ho_ImageB);
                                            // Saturation comes from the second TransFromRgb
                                            // output.
                                            HOperatorSet.TransFromRgb(ho_ImageR, ho_ImageG, ho_ImageB, out ho_Discard1, out HObject ho_TransImage, out ho_Discard2, "hsv");
                                            HOperatorSet.ScaleImage(ho_TransImage, out ho_TransImage, slope, intercept);
                                            image = ho_TransImage;
                                        }
                                    }
                                    break;
                                case PixelType.ChannelV:
                                    HObject hoColorV = image as HObject;
                                    // This case alone also needs at least one object in the
                                    // HObject, so an empty object keeps the cropped image instead
                                    // of reaching CountChannels.
                                    if (hoColorV != null && hoColorV.CountObj() > 0)
                                    {
                                        HOperatorSet.CountChannels(hoColorV, out HTuple hChannels);
                                        if (hChannels.I == 3)
                                        {
                                            HOperatorSet.Decompose3(hoColorV, out HObject ho_ImageR, out HObject ho_ImageG, out HObject ho_ImageB);
                                            // Value comes from the third TransFromRgb output.
                                            HOperatorSet.TransFromRgb(ho_ImageR, ho_ImageG, ho_ImageB, out ho_Discard2, out ho_Discard1, out HObject ho_TransImage, "hsv");
                                            HOperatorSet.ScaleImage(ho_TransImage, out ho_TransImage, slope, intercept);
                                            image = ho_TransImage;
                                        }
                                    }
                                    break;
                                // Reached only by an undefined numeric post-process format, since
                                // None is filtered out above and every named value has a case.
                                default:
                                    this.Msg = "不支持的后处理格式";
                                    this.Result = false;
                                    return;
                            }
                            break;
                        // OpenCV path: the result is built in matTemp, which starts empty and
                        // replaces image only if a case fills it.
                        case ImageType.Mat:
                            Mat matTemp = new Mat();
                            switch (ePostProcess)
                            {
                                case PixelType.Gray:
                                    Mat mat1 = image as Mat;
                                    // A single-channel Mat is already gray and is kept as it is,
                                    // as Rgb1ToGray keeps a single-channel HObject.
                                    if (mat1 != null && mat1.Channels() != 1)
                                    {
                                        // The gray case writes the converted Mat into matTemp and
                                        // applies no slope.
                                        Cv2.CvtColor(mat1, matTemp, ColorConversionCodes.BGR2GRAY);
                                    }
                                    break;
                                case PixelType.ChannelR:
                                    Mat matR = image as Mat;
                                    if (matR != null)
                                    {
                                        if (matR.Channels() == 3)
                                        {
                                            // Split follows OpenCV's blue-green-red order, so
                                            // index 2 is red, 1 is green and 0 is blue.
                                            matTemp = matR.Split()[2];
                                        }
                                        // Multiply with scale 1 and dtype -1 keeps the source
                                        // depth, so 8-bit values saturate: slope 1.5 turns 200
                                        // into 255 rather than 300. A slope of exactly 1.0 skips
                                        // the call.
                                        if (slope != 1.0D)
                                        {
                                            Cv2.Multiply(matTemp, slope, matTemp, 1, -1);
                                        }
                                    }
                                    break;
                                case PixelType.ChannelG:
                                    Mat matG = image as Mat;
                                    if (matG != null)
                                    {
                                        if (matG.Channels() == 3)
                                        {
                                            // Green is index 1 of the blue-green-red split.
                                            matTemp = matG.Split()[1];
                                        }
                                        if (slope != 1.0D)
                                        {
                                            Cv2.Multiply(matTemp, slope, matTemp, 1, -1);
                                        }
                                    }
                                    break;
                                case PixelType.ChannelB:
                                    Mat matB = image as Mat;
                                    if (matB != null)
                                    {
                                        if (matB.Channels() == 3)
                                        {
                                            // Blue is index 0 of the split.
                                            matTemp = matB.Split()[0];
                                        }
                                        if (slope != 1.0D)
                                        {
                                            Cv2.Multiply(matTemp, slope, matTemp, 1, -1);
                                        }
                                    }
                                    break;
                                case PixelType.ChannelH:
                                    Mat matH = image as Mat;
                                    if (matH != null)
                                    {
                                        if (matH.Channels() == 3)
                                        {
                                            Mat hsvH = new Mat();
                                            // For 8-bit input, BGR2HSV puts hue in 0..179 and
                                            // saturation and value in 0..255; pure blue gets hue
                                            // 120, which slope 1.5 scales to 180. Here the slope
                                            // step sits inside the three-channel check.
                                            Cv2.CvtColor(matH, hsvH, ColorConversionCodes.BGR2HSV);
                                            matTemp = hsvH.Split()[0];
                                            if (slope != 1.0D)
                                            {
                                                Cv2.Multiply(matTemp, slope, matTemp, 1, -1);
                                            }
                                        }
                                    }
                                    break;
                                case PixelType.ChannelS:
                                    Mat matS = image as Mat;
                                    if (matS != null)
                                    {
                                        if (matS.Channels() == 3)
                                        {
                                            Mat hsvS = new Mat();
                                            Cv2.CvtColor(matS, hsvS, ColorConversionCodes.BGR2HSV);
                                            // Saturation is index 1 of the HSV split.
                                            matTemp = hsvS.Split()[1];
                                            if (slope != 1.0D)
                                            {
                                                Cv2.Multiply(matTemp, slope, matTemp, 1, -1);
                                            }
                                        }
                                    }
                                    break;
                                case PixelType.ChannelV:
                                    Mat matV = image as Mat;
                                    if (matV != null)
                                    {
                                        if (matV.Channels() == 3)
                                        {
                                            Mat hsvV = new Mat();
                                            Cv2.CvtColor(matV, hsvV, ColorConversionCodes.BGR2HSV);
                                            // Value is index 2; for each pixel it equals the
                                            // largest of its blue, green and red values, so (10,
                                            // 200, 50) gives 200.
                                            matTemp = hsvV.Split()[2];
                                            if (slope != 1.0D)
                                            {
                                                Cv2.Multiply(matTemp, slope, matTemp, 1, -1);
                                            }
                                        }
                                    }
                                    break;
                                // Reached only by an undefined numeric post-process format.
                                default:
                                    this.Msg = "不支持的后处理格式";
                                    this.Result = false;
                                    AsyncLogHelper.Error(Msg);
                                    return;
                            }
                            // A case leaves matTemp empty when it does not convert the Mat (a channel
                            // of a Mat that is not three-channel, or Gray of a single-channel one); the
                            // cropped image is then kept unchanged, as on the HObject path.
                            if (!matTemp.Empty())
                                image = matTemp;
                            break;
                        // Bitmap path round-trips through HALCON: the Bitmap becomes an HObject,
                        // the plane is taken with the same operators as above, and HObject2Bitmap
                        // turns it back into a Bitmap. The direct cast throws if image is not a
                        // Bitmap, and the outer catch reports that.
                        case ImageType.Bitmap:
                            switch (ePostProcess)
                            {
                                case PixelType.Gray:
                                    HObject hoGray;
                                    Bitmap2HObject((Bitmap)image, out hoGray);
                                    // Rgb1ToGray gives one gray plane, which is converted back so
                                    // image stays a Bitmap.
                                    HOperatorSet.Rgb1ToGray(hoGray, out HObject hoGrayResult);
                                    image = hoGrayResult;
                                    Bitmap bmpTemp;
                                    HObject2Bitmap(hoGrayResult, out bmpTemp);
                                    image = bmpTemp;
                                    break;
                                case PixelType.ChannelR:
                                    HObject hoColorR;
                                    Bitmap2HObject((Bitmap)image, out hoColorR);
                                    // Without three channels the case keeps the cropped Bitmap as
                                    // it was.
                                    HOperatorSet.CountChannels(hoColorR, out HTuple hChannels);
                                    if (hChannels.I == 3)
                                    {
                                        HOperatorSet.Decompose3(hoColorR, out HObject ho_ConvertImageR1, out ho_Discard1, out ho_Discard2);
                                        HObject2Bitmap(ho_ConvertImageR1, out bmpTemp);
                                        image = bmpTemp;
                                    }
                                    break;
                                case PixelType.ChannelG:
                                    HObject hoColorG;
                                    Bitmap2HObject((Bitmap)image, out hoColorG);
                                    // All sections of a switch share one declaration space, so
                                    // each case needs its own tuple name, and bmpTemp from the
                                    // gray case is reused here.
                                    HOperatorSet.CountChannels(hoColorG, out HTuple hChannelsG);
                                    if (hChannelsG.I == 3)
                                    {
                                        HOperatorSet.Decompose3(hoColorG, out ho_Discard2, out HObject ho_ConvertImageG1, out ho_Discard1);
                                        HObject2Bitmap(ho_ConvertImageG1, out bmpTemp);
                                        image = bmpTemp;
                                    }
                                    break;
                                case PixelType.ChannelB:
                                    HObject hoColorB;
                                    Bitmap2HObject((Bitmap)image, out hoColorB);
                                    HOperatorSet.CountChannels(hoColorB, out HTuple hChannelsB);
                                    if (hChannelsB.I == 3)
                                    {
                                        HOperatorSet.Decompose3(hoColorB, out ho_Discard1, out ho_Discard2, out HObject ho_ConvertImageB1);
                                        HObject2Bitmap(ho_ConvertImageB1, out bmpTemp);
                                        image = bmpTemp;
                                    }
                                    break;
                                case PixelType.ChannelH:
                                    HObject hoColorH;
                                    Bitmap2HObject((Bitmap)image, out hoColorH);
                                    HOperatorSet.CountChannels(hoColorH, out HTuple hChannelsH);
                                    if (hChannelsH.I == 3)
                                    {
                                        // The three planes feed TransFromRgb, whose first "hsv"
                                        // output is hue.
                                        HOperatorSet.Decompose3(hoColorH, out HObject ho_ConvertImageH1, out HObject ho_ConvertImageH2, out HObject ho_ConvertImageH3);
                                        HOperatorSet.TransFromRgb(ho_ConvertImageH1, ho_ConvertImageH2, ho_ConvertImageH3, out HObject ho_TransImageH, out ho_Discard2, out ho_Discard1, "hsv");
                                        HObject2Bitmap(ho_TransImageH, out bmpTemp);
                                        image = bmpTemp;
                                    }
                                    break;
                                case PixelType.ChannelS:
                                    HObject hoColorS;
                                    Bitmap2HObject((Bitmap)image, out hoColorS);
                                    HOperatorSet.CountChannels(hoColorS, out HTuple hChannelsS);
                                    if (hChannelsS.I == 3)
                                    {
                                        HOperatorSet.Decompose3(hoColorS, out HObject ho_ConvertImageS1, out HObject ho_ConvertImageS2, out HObject ho_ConvertImageS3);
                                        // Saturation is the second TransFromRgb output.
                                        HOperatorSet.TransFromRgb(ho_ConvertImageS1, ho_ConvertImageS2, ho_ConvertImageS3, out ho_Discard1, out HObject ho_TransImageS, out ho_Discard2,"hsv");
                                        HObject2Bitmap(ho_TransImageS, out bmpTemp);
                                        image = bmpTemp;
                                    }
                                    break;
                                case PixelType.ChannelV:
                                    HObject hoColorV;
                                    Bitmap2HObject((Bitmap)image, out hoColorV);
                                    HOperatorSet.CountChannels(hoColorV, out HTuple hChannelsV);
                                    if (hChannelsV.I == 3)
                                    {
                                        HOperatorSet.Decompose3(hoColorV, out HObject ho_ConvertImageV1, out HObject ho_ConvertImageV2, out HObject ho_ConvertImageV3);
                                        // Value is the third TransFromRgb output.
                                        HOperatorSet.TransFromRgb(ho_ConvertImageV1, ho_ConvertImageV2, ho_ConvertImageV3, out ho_Discard2, out ho_Discard1, out HObject ho_TransImageV, "hsv");
                                        HObject2Bitmap(ho_TransImageV, out bmpTemp);
                                        image = bmpTemp;
                                    }
                                    break;
                                default:
                                    this.Msg = "不支持的后处理格式";
                                    this.Result = false;
                                    AsyncLogHelper.Error(Msg);
                                    return;
                            }
                            break;
                        default:
                            this.Msg = "不支持的输出格式";
                            this.Result = false;
                            return;
                    }
                }

                // 设置输出图像并记录信息
                try
                {
                    // The cropped and post-processed image replaces the plain conversion
                    // OutputImage held until now; a failing assignment is reported with its own
                    // message.
                    this.OutputImage = image;
                }
                catch (Exception e)
                {
                    this.Msg = "生成OutputImage失败,原因是:" + e.ToString();
                    this.Result = false;
                    AsyncLogHelper.Error(Msg);
                    return;
                }

                // Nothing in this method writes the timeout text, so this matches only if other
                // code set Msg during the run; the run then fails but OutputImage keeps the new
                // image.
                if (this.Msg == "运行超时")
                {
                    this.Result = false;
                    return;
                }
                else
                {
                    // Success is reported only after OutputImage holds the final image.
                    this.Msg = "运行成功";
                    this.Result = true;
                    return;
                }

            }
            catch (Exception ex)
            {
                // The exception's ToString includes its type, message and stack trace; TrimEnd
                // drops trailing whitespace.
                this.Msg = "运行失败,原因是:" + ex.ToString().TrimEnd();
                this.OutputImage = null; // 确保OutputImage不是上一次运行的结果
                this.Result = false;
                AsyncLogHelper.Error(Msg);
            }
            finally
            {
                // Every path that leaves Result false, early validation returns included, adds
                // ConvertImage as null; a successful run adds nothing here.
                if (false == this.Result)
                {
                    Params.Outputs.Add("ConvertImage", null);
                }
                // Set on every exit, including early returns and caught exceptions.
                bCompleted = true;
                // Both HALCON objects created at the start are disposed on every exit.
                ho_ConvertImage1.Dispose();
                ho_ConvertImage2.Dispose();
            }
        }
    }
}
