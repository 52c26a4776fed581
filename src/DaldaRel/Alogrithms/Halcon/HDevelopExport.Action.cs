/*
 * Runs a complete 3D segmentation demo on a time-of-flight XYZ image: it builds a point cloud,
 * keeps points in a depth band, splits them into connected components, measures each component's
 * volume and maximum diameter, and keeps those within fixed ranges. Each stage is shown
 * interactively in one window through visualize_object_model_3d, whose returned viewing pose is
 * carried into the next view, while a second window lists per-component features. Window handles
 * live on HDevWindowStack, so the order of Push, SetActive and Pop decides which window is drawn
 * to or closed. All local Halcon objects and tuples are disposed at the end, whether the method
 * finishes or throws.
 */
using HalconDotNet;

namespace DaldaRel.Alogrithms.Halcon
{
    public partial class HDevelopExport
    {
        /// <summary>
        /// Takes no input and returns nothing: every parameter is hard-coded below, and the only
        /// output is what is drawn in the two windows.
        /// </summary>
        private void action()
        {

            // local iconic variables 
            HObject ho_Image;
            HObject ho_X = null, ho_Y = null, ho_Z = null;

            // local control variables 
            HTuple hv_SaveImagePath = new HTuple(), hv_ObjectModel3D = new HTuple();
            HTuple hv_Pose = new HTuple(), hv_Instructions = new HTuple();
            HTuple hv_CamParam = new HTuple(), hv_GenParamName = new HTuple();
            HTuple hv_GenParamValue = new HTuple(), hv_WindowHandle = new HTuple();
            HTuple hv_PointCoordZ = new HTuple(), hv_ZMin = new HTuple();
            HTuple hv_ZMax = new HTuple(), hv_ObjectModelSelect = new HTuple();
            HTuple hv_ObjectModel3DConnection = new HTuple(), hv_Volume = new HTuple();
            HTuple hv_MaxDiameter = new HTuple(), hv_WindowHandle2 = new HTuple();
            HTuple hv_Index = new HTuple(), hv_ConnectionMessage = new HTuple();
            HTuple hv_VolumeMessage = new HTuple(), hv_MinVolume = new HTuple();
            HTuple hv_MaxVolume = new HTuple(), hv_MinDiameter = new HTuple();
            HTuple hv_MaxDiameter1 = new HTuple(), hv_HomMat3DIdentity = new HTuple();
            HTuple hv_HomMat3DPlaneRotate = new HTuple(), hv_HomMat3DPlaneRotateInv = new HTuple();
            HTuple hv_ObjectModelPlane = new HTuple(), hv_I = new HTuple();
            HTuple hv_VolumePlaneSelect = new HTuple(), hv_ObjectModel3DSelect = new HTuple();
            HTuple hv_MessageSelect = new HTuple(), hv_ObjectIndex = new HTuple();
            HTuple hv_Selection = new HTuple(), hv_Message = new HTuple();
            // Each iconic variable starts as an empty object, so the Dispose calls before each
            // first assignment and in both cleanup paths always have a valid object to release.
            HOperatorSet.GenEmptyObj(out ho_Image);
            HOperatorSet.GenEmptyObj(out ho_X);
            HOperatorSet.GenEmptyObj(out ho_Y);
            HOperatorSet.GenEmptyObj(out ho_Z);
            try
            {
                //本例通过处理、计算Halcon官方例程得到3d分割算法的参数和数据，实际应用中，直接使用当前参数执行分割即可
                dev_update_off();
                // Closes the window on top of HDevWindowStack so the demo starts without a
                // leftover display; only one window is popped, even if several are open.
                if (HDevWindowStack.IsOpen())
                {
                    HOperatorSet.CloseWindow(HDevWindowStack.Pop());
                }

                ////读取电机外壳点云数据，转为halcon需要的数据格式
                hv_SaveImagePath.Dispose();
                hv_SaveImagePath = (HTuple)"time_of_flight/";
                // The helper disposes the temporary tuple built by joining the folder and the file
                // name once the block ends.
                using (HDevDisposeHelper dh = new HDevDisposeHelper())
                {
                    ho_Image.Dispose();
                    HOperatorSet.ReadImage(out ho_Image, hv_SaveImagePath + "engine_cover_xyz_01");
                }
                {
                    // The operator writes into a fresh object, and the old image is disposed
                    // before the variable takes the new one, so its native memory is released
                    // rather than lost.
                    HObject ExpTmpOutVar_0;
                    // Multiplies every X, Y and Z value by 0.001; the later thresholds (0.5 to
                    // 0.67) and the display text, which multiplies by 1000 to print millimetres,
                    // treat the result as metres.
                    HOperatorSet.ScaleImage(ho_Image, out ExpTmpOutVar_0, 0.001, 0);
                    ho_Image.Dispose();
                    ho_Image = ExpTmpOutVar_0;
                }
                {
                    HObject ExpTmpOutVar_0;
                    // Enlarges the image by 2 in both directions, so a 100 x 80 image becomes 200
                    // x 160 and the cloud gets four times as many points.
                    HOperatorSet.ZoomImageFactor(ho_Image, out ExpTmpOutVar_0, 2, 2, "constant");
                    ho_Image.Dispose();
                    ho_Image = ExpTmpOutVar_0;
                }

                ho_X.Dispose();
                ho_Y.Dispose();
                ho_Z.Dispose();
                // Splits the three-channel image into one image per coordinate; XyzToObjectModel3d
                // then turns the pixels at the same position into one 3D point each, and the model
                // is next prepared for segmentation.
                HOperatorSet.Decompose3(ho_Image, out ho_X, out ho_Y, out ho_Z);
                hv_ObjectModel3D.Dispose();
                HOperatorSet.XyzToObjectModel3d(ho_X, ho_Y, ho_Z, out hv_ObjectModel3D);

                //创建位姿
                HOperatorSet.PrepareObjectModel3d(hv_ObjectModel3D, "segmentation", "true",
                    new HTuple(), new HTuple());
                hv_Pose.Dispose();
                // Starting viewpoint for the first display: translation 0.058, -0.165, 0.66 and
                // rotations 345, 355, 356 degrees in gba order with Rp+T; each later view replaces
                // it with the pose the user left the scene in.
                HOperatorSet.CreatePose(0.058, -0.165, 0.66, 345, 355, 356, "Rp+T", "gba", "point",
                    out hv_Pose);

                //可视化点云数据
                if (hv_Instructions == null)
                    hv_Instructions = new HTuple();
                // Three help lines shown by every interactive view; elements are set by index, so
                // the tuple grows from empty to three strings.
                hv_Instructions[0] = "Rotate: Left button";
                if (hv_Instructions == null)
                    hv_Instructions = new HTuple();
                hv_Instructions[1] = "Zoom:   Shift + left button";
                if (hv_Instructions == null)
                    hv_Instructions = new HTuple();
                hv_Instructions[2] = "Move:   Ctrl  + left button";
                hv_CamParam.Dispose();
                // Virtual display camera with focal length 0.01, no distortion, 7 µm pixels,
                // principal point at column 352 and row 288, and an image of 710 x 576, the same
                // size as the main window opened below.
                gen_cam_par_area_scan_division(0.01, 0, 0.000007, 0.000007, 352, 288, 710, 576,
                    out hv_CamParam);
                hv_GenParamName.Dispose();
                hv_GenParamName = new HTuple();
                // Names are paired by index with hv_GenParamValue: green points, pose axes hidden,
                // 80% opacity.
                hv_GenParamName[0] = "color";
                hv_GenParamName[1] = "disp_pose";
                hv_GenParamName[2] = "alpha";
                hv_GenParamValue.Dispose();
                hv_GenParamValue = new HTuple();
                hv_GenParamValue[0] = "green";
                hv_GenParamValue[1] = "false";
                hv_GenParamValue[2] = 0.8;
                HOperatorSet.SetWindowAttr("background_color", "black");
                // Main window at row 0, column 0, 710 wide and 576 high; pushing it onto
                // HDevWindowStack makes it the window that later stack operations act on.
                HOperatorSet.OpenWindow(0, 0, 710, 576, 0, "visible", "", out hv_WindowHandle);
                HDevWindowStack.Push(hv_WindowHandle);
                set_display_font(hv_WindowHandle, 16, "mono", "true", "false");
                using (HDevDisposeHelper dh = new HDevDisposeHelper())
                {
                    HTuple ExpTmpOutVar_0;
                    // Interactive view; it returns the pose the user left the scene in, and that
                    // pose replaces hv_Pose so the next view starts from the same viewpoint.
                    visualize_object_model_3d(hv_WindowHandle, hv_ObjectModel3D, hv_CamParam, hv_Pose,
                        hv_GenParamName, hv_GenParamValue, "This scene will be segmented into single objects"
                        , new HTuple(), hv_Instructions, out ExpTmpOutVar_0);
                    hv_Pose.Dispose();
                    hv_Pose = ExpTmpOutVar_0;
                }

                ////选择需要分割出的点云位置
                //获取点云的Z值
                hv_PointCoordZ.Dispose();
                // Reads every point's z value; the band below is fixed and is not derived from
                // these values.
                HOperatorSet.GetObjectModel3dParams(hv_ObjectModel3D, "point_coord_z", out hv_PointCoordZ);
                //假设点云Z值分布在0.5~0.67之间，后续保留Z值在0.5~0.67之间的点云
                hv_ZMin.Dispose();
                hv_ZMin = 0.5;
                hv_ZMax.Dispose();
                hv_ZMax = 0.67;
                hv_ObjectModelSelect.Dispose();
                // Keeps only points whose z lies from ZMin to ZMax, 0.5 to 0.67 m along the
                // camera's z axis; the result is a new model, so hv_ObjectModel3D stays intact and
                // is cleared on its own at the end.
                HOperatorSet.SelectPointsObjectModel3d(hv_ObjectModel3D, "point_coord_z", hv_ZMin,
                    hv_ZMax, out hv_ObjectModelSelect);
                using (HDevDisposeHelper dh = new HDevDisposeHelper())
                {
                    HTuple ExpTmpOutVar_0;
                    // The caption multiplies ZMax by 1000, so 0.67 is shown as the cut distance in
                    // millimetres.
                    visualize_object_model_3d(hv_WindowHandle, hv_ObjectModelSelect, hv_CamParam,
                        hv_Pose, hv_GenParamName, hv_GenParamValue, "Result after thresholding at z=" + ((hv_ZMax * 1000)).TupleString(
                        ".3") + "mm from the camera", new HTuple(), hv_Instructions, out ExpTmpOutVar_0);
                    hv_Pose.Dispose();
                    hv_Pose = ExpTmpOutVar_0;
                }

                //#################################################//
                //通过物体与解释平面的距离进行物体分割
                //设置分割参数
                if (hv_GenParamName == null)
                    hv_GenParamName = new HTuple();
                // Overwrites only index 0 of both tuples, so the single green colour gives way to
                // per-model colouring with value 12, while disp_pose and alpha stay at indices 1
                // and 2.
                hv_GenParamName[0] = "colored";
                if (hv_GenParamValue == null)
                    hv_GenParamValue = new HTuple();
                hv_GenParamValue[0] = 12;
                ////通过三维距离进行分割
                hv_ObjectModel3DConnection.Dispose();
                // Splits the band-limited cloud into components whose points lie within 0.01 (10
                // mm) of each other; the output is a tuple with one model handle per component,
                // and everything below works on that tuple.
                HOperatorSet.ConnectionObjectModel3d(hv_ObjectModelSelect, "distance_3d", 0.01,
                    out hv_ObjectModel3DConnection);

                ////计算物体体积
                using (HDevDisposeHelper dh = new HDevDisposeHelper())
                {
                    hv_Volume.Dispose();
                    // The plane is given as a pose with translation (0, 0, ZMax) and no rotation,
                    // i.e. the plane z = 0.67 parallel to the camera's x-y plane; one signed
                    // volume per component is returned, in cubic metres.
                    HOperatorSet.VolumeObjectModel3dRelativeToPlane(hv_ObjectModel3DConnection, new HTuple(0).TupleConcat(
                        0).TupleConcat(hv_ZMax).TupleConcat(new HTuple(0).TupleConcat(0).TupleConcat(0).TupleConcat(
                        0)), "signed", "true", out hv_Volume);
                }
                hv_MaxDiameter.Dispose();
                // One value per component, in metres, in the same order as the components.
                HOperatorSet.MaxDiameterObjectModel3d(hv_ObjectModel3DConnection, out hv_MaxDiameter);

                //分割和特征计算可视化
                HOperatorSet.SetWindowAttr("background_color", "black");
                // Second window right of the first (column 720, 400 wide, 576 high) holds the
                // feature table; pushing it puts it on top of the stack until SetActive switches
                // back.
                HOperatorSet.OpenWindow(0, 720, 400, 576, 0, "visible", "", out hv_WindowHandle2);
                HDevWindowStack.Push(hv_WindowHandle2);
                set_display_font(hv_WindowHandle2, 14, "mono", "true", "false");
                hv_Index.Dispose();
                using (HDevDisposeHelper dh = new HDevDisposeHelper())
                {
                    // Indices 0 to n-1 for n components, used below as the labels #0, #1 and so
                    // on.
                    hv_Index = HTuple.TupleGenSequence(0, (new HTuple(hv_ObjectModel3DConnection.TupleLength()
                        )) - 1, 1);
                }
                disp_message(hv_WindowHandle2, new HTuple("Features of the connected components:").TupleConcat(
                    " ").TupleConcat(" "), "window", 12, 12, "white", "false");
                hv_ConnectionMessage.Dispose();
                hv_ConnectionMessage = "  #  Max. diameter    Volume";
                hv_VolumeMessage.Dispose();
                using (HDevDisposeHelper dh = new HDevDisposeHelper())
                {
                    // The same index sequence, formatted as the first column of the feature table.
                    hv_VolumeMessage = HTuple.TupleGenSequence(0, (new HTuple(hv_ObjectModel3DConnection.TupleLength()
                        )) - 1, 1);
                }
                using (HDevDisposeHelper dh = new HDevDisposeHelper())
                {
                    // Tuple '+' works element by element, so the index, diameter and volume
                    // tuples, all of length n, become n text rows after the header; ×1000 turns
                    // metres into mm and cubic metres into dm³, e.g. a diameter of 0.2 prints as
                    // 200.0 mm and a volume of 0.0005 as 0.500 dm³.
                    HTuple
                      ExpTmpLocalVar_ConnectionMessage = hv_ConnectionMessage.TupleConcat(hv_VolumeMessage.TupleString(
                        " 3") + "     " + (hv_MaxDiameter * 1000).TupleString("7.1f") + " mm  " + (hv_Volume * 1000).TupleString(
                        "7.3f") + " dm³");
                    hv_ConnectionMessage.Dispose();
                    hv_ConnectionMessage = ExpTmpLocalVar_ConnectionMessage;
                }
                disp_message(hv_WindowHandle2, hv_ConnectionMessage, "window", 50, 12, "white", "false");
                // Makes the main window current again before the next interactive view.
                HDevWindowStack.SetActive(hv_WindowHandle);
                using (HDevDisposeHelper dh = new HDevDisposeHelper())
                {
                    HTuple ExpTmpOutVar_0;
                    visualize_object_model_3d(hv_WindowHandle, hv_ObjectModel3DConnection, hv_CamParam,
                        hv_Pose, hv_GenParamName, hv_GenParamValue, new HTuple(new HTuple("Found "
                        ) + new HTuple(hv_ObjectModel3DConnection.TupleLength())) + " connected components",
                        "#" + hv_Index, hv_Instructions, out ExpTmpOutVar_0);
                    hv_Pose.Dispose();
                    hv_Pose = ExpTmpOutVar_0;
                }

                //通过体积和最大直径筛选物体
                //参数设置
                hv_MinVolume.Dispose();
                // Acceptance ranges in metre units: volume 0.00035 to 0.001 m³ (0.35 to 1 dm³) and
                // maximum diameter 0.185 to 0.3 m (185 to 300 mm).
                hv_MinVolume = 0.00035;
                hv_MaxVolume.Dispose();
                hv_MaxVolume = 0.001;
                hv_MinDiameter.Dispose();
                hv_MinDiameter = 0.185;
                hv_MaxDiameter1.Dispose();
                hv_MaxDiameter1 = 0.3;
                hv_HomMat3DIdentity.Dispose();
                HOperatorSet.HomMat3dIdentity(out hv_HomMat3DIdentity);
                using (HDevDisposeHelper dh = new HDevDisposeHelper())
                {
                    hv_HomMat3DPlaneRotate.Dispose();
                    // Moves every point down by ZMax, so the reference plane z = 0.67 becomes z =
                    // 0; a point at z = 0.6 ends up at z = -0.07.
                    HOperatorSet.HomMat3dTranslate(hv_HomMat3DIdentity, 0, 0, -hv_ZMax, out hv_HomMat3DPlaneRotate);
                }
                hv_HomMat3DPlaneRotateInv.Dispose();
                HOperatorSet.HomMat3dInvert(hv_HomMat3DPlaneRotate, out hv_HomMat3DPlaneRotateInv);
                hv_ObjectModelPlane.Dispose();
                // Applied to the whole tuple, giving one shifted model per component in the same
                // order.
                HOperatorSet.AffineTransObjectModel3d(hv_ObjectModel3DConnection, hv_HomMat3DPlaneRotate,
                    out hv_ObjectModelPlane);
                // The loop tags each shifted model with its component number in the user attribute
                // &Index, so a model that survives the selection can still be matched to its
                // #label.
                hv_I = 0;
                //标记分割出的各个物体
                for (; (int)hv_I <= (int)((new HTuple(hv_ObjectModel3DConnection.TupleLength()
                    )) - 1); hv_I = (int)hv_I + 1)
                {
                    using (HDevDisposeHelper dh = new HDevDisposeHelper())
                    {
                        HOperatorSet.SetObjectModel3dAttribMod(hv_ObjectModelPlane.TupleSelect(
                            hv_I), "&Index", new HTuple(), hv_I);
                    }
                }
                hv_VolumePlaneSelect.Dispose();
                // Measures against the zero pose, the plane z = 0 of the shifted cloud, which by
                // the shift above is the former plane z = ZMax.
                HOperatorSet.VolumeObjectModel3dRelativeToPlane(hv_ObjectModelPlane, new HTuple(0).TupleConcat(
                    0).TupleConcat(0).TupleConcat(0).TupleConcat(0).TupleConcat(0).TupleConcat(
                    0), "signed", "true", out hv_VolumePlaneSelect);
                using (HDevDisposeHelper dh = new HDevDisposeHelper())
                {
                    hv_ObjectModel3DSelect.Dispose();
                    // Keeps only models whose volume and diameter_object both lie in range; bounds
                    // are paired by position, so the first min and max apply to volume and the
                    // second to diameter.
                    HOperatorSet.SelectObjectModel3d(hv_ObjectModelPlane, new HTuple("volume").TupleConcat(
                        "diameter_object"), "and", hv_MinVolume.TupleConcat(hv_MinDiameter),
                        hv_MaxVolume.TupleConcat(hv_MaxDiameter1), out hv_ObjectModel3DSelect);
                }

                using (HDevDisposeHelper dh = new HDevDisposeHelper())
                {
                    hv_MessageSelect.Dispose();
                    // Three caption lines stating the ranges used, converted to dm³ and mm for
                    // display.
                    hv_MessageSelect = new HTuple();
                    hv_MessageSelect[0] = "Parts selected by using the following features: ";
                    hv_MessageSelect = hv_MessageSelect.TupleConcat("       " + (hv_MinVolume * 1000).TupleString(
                        "3.1f") + " dm³ <= volume <= " + (hv_MaxVolume * 1000).TupleString(
                        "3.1f") + " dm³");
                    hv_MessageSelect = hv_MessageSelect.TupleConcat("and:   " + (hv_MinDiameter * 1000).TupleString(
                        ".1f") + " mm <= max. diameter <= " + (hv_MaxDiameter1 * 1000).TupleString(
                        ".1f") + " mm");
                }
                hv_ObjectIndex.Dispose();
                hv_ObjectIndex = new HTuple();
                // Reads back &Index from each surviving model to build labels; if components 2 and
                // 5 pass, the labels are #2 and #5, matching the component view.
                hv_I = 0;
                for (; (int)hv_I <= (int)((new HTuple(hv_ObjectModel3DSelect.TupleLength()
                    )) - 1); hv_I = (int)hv_I + 1)
                {
                    using (HDevDisposeHelper dh = new HDevDisposeHelper())
                    {
                        hv_Selection.Dispose();
                        HOperatorSet.GetObjectModel3dParams(hv_ObjectModel3DSelect.TupleSelect(
                            hv_I), "&Index", out hv_Selection);
                    }
                    using (HDevDisposeHelper dh = new HDevDisposeHelper())
                    {
                        {
                            HTuple
                              ExpTmpLocalVar_ObjectIndex = hv_ObjectIndex.TupleConcat(
                                "#" + hv_Selection);
                            hv_ObjectIndex.Dispose();
                            hv_ObjectIndex = ExpTmpLocalVar_ObjectIndex;
                        }
                    }
                }
                // Shows the selection only if at least one model passed; otherwise a text message
                // explains that none is left.
                if ((int)(new HTuple(new HTuple(hv_ObjectModel3DSelect.TupleLength()).TupleGreater(
                    0))) != 0)
                {
                    using (HDevDisposeHelper dh = new HDevDisposeHelper())
                    {
                        HTuple ExpTmpOutVar_0;
                        // Passes an empty pose instead of hv_Pose because the selected models were
                        // shifted down by ZMax and the earlier viewpoint would no longer frame
                        // them.
                        visualize_object_model_3d(hv_WindowHandle, hv_ObjectModel3DSelect, hv_CamParam,
                            new HTuple(), hv_GenParamName, hv_GenParamValue, hv_MessageSelect, hv_ObjectIndex,
                            hv_Instructions, out ExpTmpOutVar_0);
                        hv_Pose.Dispose();
                        hv_Pose = ExpTmpOutVar_0;
                    }
                }
                else
                {
                    hv_Message.Dispose();
                    // Starts as one string; writing indices 1 and 2 extends it to three lines.
                    hv_Message = "No object left after using the following features: ";
                    if (hv_Message == null)
                        hv_Message = new HTuple();
                    hv_Message[1] = "       " + (hv_MinVolume * 1000).TupleString("3.1f") + " dm³ <= volume <= " + (hv_MaxVolume * 1000).TupleString(
                        "3.1f") + " dm³";
                    if (hv_Message == null)
                        hv_Message = new HTuple();
                    hv_Message[2] = "and:   " + (hv_MinDiameter * 1000).TupleString(".1f") + " mm <= max. diameter <= " + (hv_MaxDiameter1 * 1000).TupleString(
                        ".1f") + " mm";
                    // Draws black text on a box in the main window.
                    disp_message(hv_WindowHandle, hv_Message, "window", 12, 12, "black", "true");
                }
                // Puts the feature window on top of the stack so the following Pop closes it and
                // leaves the 3D view open.
                HDevWindowStack.SetActive(hv_WindowHandle2);
                if (HDevWindowStack.IsOpen())
                {
                    HOperatorSet.CloseWindow(HDevWindowStack.Pop());
                }
                using (HDevDisposeHelper dh = new HDevDisposeHelper())
                {
                    // Releases all 3D models made above in one call: the raw cloud, the depth
                    // band, the selection, the shifted models and the components.
                    HOperatorSet.ClearObjectModel3d(hv_ObjectModel3D.TupleConcat(hv_ObjectModelSelect).TupleConcat(
                        hv_ObjectModel3DSelect).TupleConcat(hv_ObjectModelPlane).TupleConcat(hv_ObjectModel3DConnection));
                }
            }
            catch (HalconException HDevExpDefaultException)
            {
                // Releases every local object and tuple before passing the HalconException on to
                // the caller.
                ho_Image.Dispose();
                ho_X.Dispose();
                ho_Y.Dispose();
                ho_Z.Dispose();

                hv_SaveImagePath.Dispose();
                hv_ObjectModel3D.Dispose();
                hv_Pose.Dispose();
                hv_Instructions.Dispose();
                hv_CamParam.Dispose();
                hv_GenParamName.Dispose();
                hv_GenParamValue.Dispose();
                hv_WindowHandle.Dispose();
                hv_PointCoordZ.Dispose();
                hv_ZMin.Dispose();
                hv_ZMax.Dispose();
                hv_ObjectModelSelect.Dispose();
                hv_ObjectModel3DConnection.Dispose();
                hv_Volume.Dispose();
                hv_MaxDiameter.Dispose();
                hv_WindowHandle2.Dispose();
                hv_Index.Dispose();
                hv_ConnectionMessage.Dispose();
                hv_VolumeMessage.Dispose();
                hv_MinVolume.Dispose();
                hv_MaxVolume.Dispose();
                hv_MinDiameter.Dispose();
                hv_MaxDiameter1.Dispose();
                hv_HomMat3DIdentity.Dispose();
                hv_HomMat3DPlaneRotate.Dispose();
                hv_HomMat3DPlaneRotateInv.Dispose();
                hv_ObjectModelPlane.Dispose();
                hv_I.Dispose();
                hv_VolumePlaneSelect.Dispose();
                hv_ObjectModel3DSelect.Dispose();
                hv_MessageSelect.Dispose();
                hv_ObjectIndex.Dispose();
                hv_Selection.Dispose();
                hv_Message.Dispose();

                throw HDevExpDefaultException;
            }
            // Normal exit repeats the same disposal; the 3D models were already cleared at the end
            // of the try block.
            ho_Image.Dispose();
            ho_X.Dispose();
            ho_Y.Dispose();
            ho_Z.Dispose();

            hv_SaveImagePath.Dispose();
            hv_ObjectModel3D.Dispose();
            hv_Pose.Dispose();
            hv_Instructions.Dispose();
            hv_CamParam.Dispose();
            hv_GenParamName.Dispose();
            hv_GenParamValue.Dispose();
            hv_WindowHandle.Dispose();
            hv_PointCoordZ.Dispose();
            hv_ZMin.Dispose();
            hv_ZMax.Dispose();
            hv_ObjectModelSelect.Dispose();
            hv_ObjectModel3DConnection.Dispose();
            hv_Volume.Dispose();
            hv_MaxDiameter.Dispose();
            hv_WindowHandle2.Dispose();
            hv_Index.Dispose();
            hv_ConnectionMessage.Dispose();
            hv_VolumeMessage.Dispose();
            hv_MinVolume.Dispose();
            hv_MaxVolume.Dispose();
            hv_MinDiameter.Dispose();
            hv_MaxDiameter1.Dispose();
            hv_HomMat3DIdentity.Dispose();
            hv_HomMat3DPlaneRotate.Dispose();
            hv_HomMat3DPlaneRotateInv.Dispose();
            hv_ObjectModelPlane.Dispose();
            hv_I.Dispose();
            hv_VolumePlaneSelect.Dispose();
            hv_ObjectModel3DSelect.Dispose();
            hv_MessageSelect.Dispose();
            hv_ObjectIndex.Dispose();
            hv_Selection.Dispose();
            hv_Message.Dispose();
        }
    }
}
