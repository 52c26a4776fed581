/*
 * Finds where two input segments cross and the angle between them, publishes the point and angle
 * as outputs, draws a cross at the point, and fails the run when whether a crossing exists does
 * not match what the caller expected. The constructor registers input and output slots under
 * string keys, and TAlgorithmMain reads and writes those same keys. Results reach the caller only
 * through inherited state (Params.Outputs, Record, Msg, Result, OutputImage), and the finally
 * block sets bCompleted on every path.
 */
using HalconDotNet;
using LB_VisionControls;
using Newtonsoft.Json;
using System;
using System.IO.Ports;
using System.Net.NetworkInformation;
using System.Net.Sockets;
using System.Security.Cryptography;

namespace DaldaRel.Alogrithms
{
    public class IntersectionLine2Tool : TAlgorithm
    {
        public IntersectionLine2Tool()
        {
            strProcessClass = "DaldaRel.Alogrithms.IntersectionLine2Tool";
            strProcessName = "线线交点工具";
            // These keys are the lookup names used in TAlgorithmMain, so renaming one here means
            // renaming it there too.
            Params.Inputs.Add("基准线段", new HSegment());
            Params.Inputs.Add("相交线段", new HSegment());
            Params.Inputs.Add("是否期望有交点", true);
            Params.Inputs.Add("要求交点在线段上", false);
            Params.Outputs.Add("X", 0.0);
            Params.Outputs.Add("Y", 0.0);
            Params.Outputs.Add("Angle", 0.0);
            Params.Outputs.Add("HPoint", new HPoint());
        }
        public override void TAlgorithmMain()
        {
            try
            {
                // A fresh record per run keeps the cross markers of earlier runs from piling up.
                Record = new ObjectRecord(null);
                object hSeg = Params.Inputs["基准线段"];
                object hSeg2 = Params.Inputs["相交线段"];
                bool expectIntersection = Convert.ToBoolean(Params.Inputs["是否期望有交点"]);
                bool onSegments = Convert.ToBoolean(Params.Inputs["要求交点在线段上"]);
                double angleDegrees = 0;

                global::OpenCvSharp.Point2d? opt = null;
                   
                // If either input is not an HSegment, the run fails before any geometry is
                // computed; the finally block still marks it completed.
                if (!(hSeg is HSegment segment) || !(hSeg2 is HSegment segment2))
                {
                    Msg = "输入的线段类型错误";
                    Result = false;
                    LB_SmartVisionCommon.AsyncLogHelper.Error(Msg);
                    return;
                }

                try
                {
                    // When onSegments is true, a crossing that lies only on the extended lines counts
                    // as no intersection.
                    opt = GetLineIntersection(
                      segment.StartPoint.ToPoint2d(),
                      segment.EndPoint.ToPoint2d(),
                      segment2.StartPoint.ToPoint2d(),
                      segment2.EndPoint.ToPoint2d(), onSegments
                    );
                    HTuple angle;
                    HOperatorSet.AngleLl(segment.StartPoint.Row, segment.StartPoint.Column, segment.EndPoint.Row, segment.EndPoint.Column,
                     segment2.StartPoint.Row, segment2.StartPoint.Column, segment2.EndPoint.Row, segment2.EndPoint.Column, out angle);

                    // AngleLl gives radians, so a right angle of π/2 becomes 90 here.
                    angleDegrees = angle.D * 180 / Math.PI;
                }
                catch
                {
                    // Any failure in the intersection or angle computation is treated as "no
                    // intersection" with a zero angle, not as a run failure.
                    angleDegrees = 0;
                    opt = null;
                }
              
                if (opt == null)
                {
                    // Without a point, the coordinates drop to zero but the computed angle is
                    // still reported.
                    Params.Outputs["X"] = 0;
                    Params.Outputs["Y"] = 0;
                    Params.Outputs["Angle"] = angleDegrees;
                    Params.Outputs["HPoint"] = new HPoint();
                }
                else
                {
                    // HALCON takes row then column, so Y is passed as the row and X as the column,
                    // for a cross of size 20 with no rotation.
                    HOperatorSet.GenCrossContourXld(out HObject hResultHobject, opt.Value.Y, opt.Value.X, 20, 0);
                    Record.AddXld(hResultHobject, isCalcul: true);
                    Params.Outputs["X"] = opt.Value.X;
                    Params.Outputs["Y"] = opt.Value.Y;
                    Params.Outputs["Angle"] = angleDegrees;
                    Params.Outputs["HPoint"] = new HPoint(opt.Value.X, opt.Value.Y, 0);
                }
                try
                {
                    //算法处理完整结果图
                    OutputImage = InputImage;
                }
                catch (Exception ex)
                {
                    Msg = "生成OutputImage失败,原因是:" + ex.ToString();
                    Result = false;
                    LB_SmartVisionCommon.AsyncLogHelper.Error(Msg);
                    return;
                }

                // A timeout message already held in Msg overrides the intersection verdict below.
                if (Msg == "运行超时")
                {
                    Result = false;
                    return;
                }
                // These checks make Result false only on a mismatch; for example, expecting a
                // crossing and getting none fails the run.
                if (expectIntersection && !opt.HasValue)
                {
                    Msg = "两条线段没有交点";
                    Result = false;
                }
                else if (!expectIntersection && opt.HasValue)
                {
                    Msg = "两条线段有交点";
                    Result = false;
                }
                // Msg is logged whatever it holds, including on a matching result.
                LB_SmartVisionCommon.AsyncLogHelper.Error(Msg);
                return;
            }
            catch(Exception e)
            {
                Msg = "运行失败,原因是:" + e.ToString().TrimEnd();
                OutputImage = null;
                Result = false;
                LB_SmartVisionCommon.AsyncLogHelper.Error(Msg);
                return;
            }
            finally
            {
                bCompleted = true;
            }
            
        }
    }
}
