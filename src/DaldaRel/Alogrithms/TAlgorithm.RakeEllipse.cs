/*
 * Finds edge points around a circular ring in a HALCON image and draws arrow contours. RakeEllipse
 * places a row of rotated rectangles along the arc that lies midway between two radii, runs a 1-D
 * edge measurement in each one, and keeps the strongest edge per rectangle as a result point.
 * GetRakeEllipseRegions builds the same arc and rectangle contours but does no measuring.
 * GenArrowContourXld turns pairs of start and end points into arrow-shaped polylines. Each method
 * creates its objects empty, works inside a try block, and disposes its locals on both the normal
 * path and the exception path, where it rethrows the HalconException.
 */
using HalconDotNet;
using System.Linq;

namespace DaldaRel.Alogrithms
{ 
    public partial class TAlgorithm: BaseProcess
    {
        // Local procedures 
        public static void RakeEllipse(HObject ho_Image, out HObject ho_Regions, HTuple hv_Elements, HTuple hv_DetectHeight, HTuple hv_DetectWidth, HTuple hv_Sigma, HTuple hv_Threshold, HTuple hv_Transition, HTuple hv_Select, HTuple hv_CenterRow, HTuple hv_CenterColumn, HTuple hv_Radius1, HTuple hv_Radius2, HTuple hv_StartPhi, HTuple hv_EndPhi, out HTuple hv_ResultRow, out HTuple hv_ResultColumn)
        {



            // Local iconic variables 

            HObject ho_Circle, ho_Circle1 = null;
            // ho_Circle ends up holding one arc, or two once the second radius is merged in.
            // ho_Circle1 holds that second arc before the merge, and ho_Rectangle holds the
            // current rake rectangle. Each is disposed before it is regenerated.
            HObject ho_Rectangle = null;


            // Local control variables 

            HTuple hv_SelectMode = new HTuple(), hv_TransitionMode = new HTuple();
            // RakeEllipse lays out Elements rectangles from StartPhi to EndPhi and measures each
            // one. It returns one (row, column) pair per rectangle that yielded an edge, so the
            // two result tuples stay index-aligned but can be shorter than Elements. Regions
            // returns the arcs and the rectangles that were actually evaluated, for display.
            HTuple hv_RowEdge = new HTuple(), hv_ColEdge = new HTuple();
            HTuple hv_Width = new HTuple(), hv_Height = new HTuple();
            // DetectWidth is copied so that the disposals at the end and in the catch block
            // release this copy and not the caller's tuple.
            HTuple hv_DetectWidth_COPY_INP_TMP = new HTuple(hv_DetectWidth);
            HTuple hv_PhiStart = new HTuple(), hv_PhiEnd = new HTuple();
            HTuple hv_StepPhi = new HTuple(), hv_CenterRadius = new HTuple();
            HTuple hv_CenterPhi = new HTuple(), hv_Index = new HTuple();
            HTuple hv_Phi = new HTuple();
            HTuple hv_RowStart = new HTuple(), hv_ColStart = new HTuple();
            HTuple hv_RowCenter = new HTuple(), hv_ColCenter = new HTuple();
            HTuple hv_MeasureHandle = new HTuple();
            HTuple hv_RowMeasure = new HTuple(), hv_ColMeasure = new HTuple();
            HTuple hv_Distance = new HTuple(), hv_Amplitude = new HTuple();
            HTuple hv_PointRow = new HTuple(), hv_PointColumn = new HTuple();
            HTuple hv_MaxAmplitude = new HTuple(), hv_Number = new HTuple();
            HTuple hv_I = new HTuple();
            // Initialize local and output iconic variables 
            HOperatorSet.GenEmptyObj(out ho_Regions);
            HOperatorSet.GenEmptyObj(out ho_Circle);
            HOperatorSet.GenEmptyObj(out ho_Circle1);
            HOperatorSet.GenEmptyObj(out ho_Rectangle);
            hv_ResultRow = new HTuple();
            hv_ResultColumn = new HTuple();
            try
            {

                //This example shows how to evaluate a ring using
                //a series of subsequent rectangles. Additionaly,
                //the strongest edge in each rectangle is reported.

                //Create rake
                hv_SelectMode.Dispose();
                // Select and Transition are copied here and normalized inside the loop before each
                // MeasurePos call.
                hv_SelectMode = new HTuple(hv_Select);
                hv_TransitionMode.Dispose();
                hv_TransitionMode = new HTuple(hv_Transition);
                hv_PhiStart.Dispose();
                hv_PhiStart = hv_StartPhi;
                hv_PhiEnd.Dispose();
                hv_PhiEnd = hv_EndPhi;
                hv_Width.Dispose(); hv_Height.Dispose();
                // Width and Height are used twice: to skip rectangles whose center is off the
                // image, and as the image size that GenMeasureRectangle2 needs.
                HOperatorSet.GetImageSize(ho_Image, out hv_Width, out hv_Height);
                ho_Regions.Dispose();
                HOperatorSet.GenEmptyObj(out ho_Regions);
                // Result points are only ever appended below, so the final length equals the
                // number of rectangles that produced an edge.
                hv_ResultRow.Dispose();
                hv_ResultRow = new HTuple();
                hv_ResultColumn.Dispose();
                hv_ResultColumn = new HTuple();

                //Show rake
                using (new HDevDisposeHelper())
                {
                    // This is the arc at Radius1 from PhiStart to PhiEnd, running in the
                    // mathematically positive direction, with a point spacing of at most 1 pixel.
                    ho_Circle.Dispose();
                    HOperatorSet.GenCircleContourXld(out ho_Circle, hv_CenterRow, hv_CenterColumn,
                        hv_Radius1, hv_PhiStart, hv_PhiEnd, "positive", 1);
                }
                // The second arc is drawn only when the radii differ; with equal radii it would
                // just duplicate the first contour.
                if ((int)(new HTuple(hv_Radius2.TupleNotEqual(hv_Radius1))) != 0)
                {
                    using (new HDevDisposeHelper())
                    {
                        ho_Circle1.Dispose();
                        HOperatorSet.GenCircleContourXld(out ho_Circle1, hv_CenterRow, hv_CenterColumn,
                            hv_Radius2, hv_PhiStart, hv_PhiEnd, "positive", 1);
                    }
                    using (new HDevDisposeHelper())
                    {
                        HObject ExpTmpOutVar_0;
                        // The old ho_Circle is disposed only after ConcatObj has read it, and the
                        // new tuple then takes its place. Disposing it first would lose the first
                        // arc. The same swap pattern is used for every concatenation in this file.
                        HOperatorSet.ConcatObj(ho_Circle, ho_Circle1, out ExpTmpOutVar_0);
                        ho_Circle.Dispose();
                        ho_Circle = ExpTmpOutVar_0;
                    }
                }
                {
                    HObject ExpTmpOutVar_0;
                    // The arcs go into Regions before any rectangle, so the first one or two
                    // objects of Regions are always the arcs.
                    HOperatorSet.ConcatObj(ho_Regions, ho_Circle, out ExpTmpOutVar_0);
                    ho_Regions.Dispose();
                    ho_Regions = ExpTmpOutVar_0;
                }

                //To avoid missing the potential first or the last point of the ring,
                //the angle increment is calculated in a manner that it is a small
                //fraction of the angle extent of the circle's arc
                {
                    HTuple ExpTmpOutVar_0;
                    using (new HDevDisposeHelper())
                    {
                        // Dividing by Elements - 1 puts rectangles at both ends of the arc. For
                        // example, PhiStart 0, PhiEnd 6.2832 and Elements 9 give StepPhi 0.7854,
                        // so the angles run 0, 0.785, …, 6.283, and on a full circle the first and
                        // last rectangles coincide.
                        ExpTmpOutVar_0 = (hv_PhiEnd - hv_PhiStart) / (hv_Elements - 1);
                    }
                    hv_StepPhi.Dispose();
                    hv_StepPhi = ExpTmpOutVar_0;
                }


                //Iterate over rectangles to evaluate the ring
                //First, add a rectangle to the ring so that
                //the ring fits in between
                {
                    HTuple ExpTmpOutVar_0;
                    using (new HDevDisposeHelper())
                    {
                        // The rectangles sit on the mean radius. For example, Radius1 40 and
                        // Radius2 60 give 50, so DetectHeight must reach about 10 pixels either
                        // side of it to cover the band between the arcs.
                        ExpTmpOutVar_0 = (hv_Radius1 + hv_Radius2) / 2.0;
                    }
                    hv_CenterRadius.Dispose();
                    hv_CenterRadius = ExpTmpOutVar_0;
                }
                HTuple end_val86 = hv_Elements - 1;
                HTuple step_val86 = 1;
                // Index runs from 0 through Elements - 1 inclusive, so at most Elements rectangles
                // are produced.
                for (hv_Index = 0; hv_Index.Continue(end_val86, step_val86); hv_Index = hv_Index.TupleAdd(step_val86))
                {
                    //Calculate the center of the rectangle
                    using (new HDevDisposeHelper())
                    {
                        hv_CenterPhi.Dispose();
                        hv_CenterPhi = hv_PhiStart + (hv_Index * hv_StepPhi);
                    }
                    using (new HDevDisposeHelper())
                    {
                        hv_RowEdge.Dispose();
                        // The angle is negated because image rows grow downward. For a center at
                        // (100, 100), radius 50 and phi π/2, the row is 100 + 50·sin(−π/2) = 50
                        // and the column is 100, a point above the center; phi 0 gives (100, 150),
                        // to the right.
                        hv_RowEdge = hv_CenterRow + (hv_CenterRadius * (-hv_CenterPhi).TupleSin()
                            );
                    }
                    using (new HDevDisposeHelper())
                    {
                        hv_ColEdge.Dispose();
                        hv_ColEdge = hv_CenterColumn + (hv_CenterRadius * (-hv_CenterPhi).TupleCos()
                            );
                    }

                    //Skip rectangles whose center lies outside the image
                    using (new HDevDisposeHelper())
                    {
                        // Only the rectangle center is tested, so a rectangle whose center is
                        // inside but whose extent crosses the border is still measured. With
                        // Height 480, a row of 479.6 exceeds 479 and is skipped. The skip comes
                        // before the append, so a skipped angle adds neither a rectangle nor a
                        // point.
                        if ((int)((new HTuple((new HTuple((new HTuple(hv_RowEdge.TupleGreater(hv_Height - 1))).TupleOr(
                            new HTuple(hv_RowEdge.TupleLess(0))))).TupleOr(new HTuple(hv_ColEdge.TupleGreater(
                            hv_Width - 1))))).TupleOr(new HTuple(hv_ColEdge.TupleLess(0)))) != 0)
                        {
                            continue;
                        }
                    }

                    using (new HDevDisposeHelper())
                    {
                        hv_Phi.Dispose();
                        // Using the arc angle as the rectangle angle makes the rectangle's main
                        // axis point along the radius, away from the ring center.
                        hv_Phi = hv_CenterPhi.Clone();
                    }

                    //Make a rectangle out of the center and the extend
                    using (new HDevDisposeHelper())
                    {
                        ho_Rectangle.Dispose();
                        // DetectHeight/2 is the half-length along Phi, which is radial here, and
                        // DetectWidth/2 is the half-length across it, along the arc. With integer
                        // inputs HALCON divides as integers, so a DetectHeight of 15 gives a
                        // half-length of 7.
                        HOperatorSet.GenRectangle2ContourXld(out ho_Rectangle, hv_RowEdge, hv_ColEdge,
                            hv_Phi, hv_DetectHeight / 2, hv_DetectWidth_COPY_INP_TMP / 2);
                    }

                    //Generate rake from rectangles
                    {
                        HObject ExpTmpOutVar_0;
                        HOperatorSet.ConcatObj(ho_Regions, ho_Rectangle, out ExpTmpOutVar_0);
                        ho_Regions.Dispose();
                        ho_Regions = ExpTmpOutVar_0;
                    }

                    //For the first rectangle, calculate the points a quarter
                    //of the detect height before and after its center

                    if ((int)(new HTuple(hv_Index.TupleEqual(0))) != 0)
                    {
                        using (new HDevDisposeHelper())
                        {
                            hv_RowStart.Dispose();
                            hv_RowStart = hv_RowEdge - (((-hv_Phi).TupleSin()) * (hv_DetectHeight / 4));
                        }
                        using (new HDevDisposeHelper())
                        {
                            hv_ColStart.Dispose();
                            hv_ColStart = hv_ColEdge - (((-hv_Phi).TupleCos()) * (hv_DetectHeight / 4));
                        }
                        using (new HDevDisposeHelper())
                        {
                            hv_RowCenter.Dispose();
                            hv_RowCenter = hv_RowEdge + (((-hv_Phi).TupleSin()) * (hv_DetectHeight / 4));
                        }
                        using (new HDevDisposeHelper())
                        {
                            hv_ColCenter.Dispose();
                            hv_ColCenter = hv_ColEdge + (((-hv_Phi).TupleCos()) * (hv_DetectHeight / 4));
                        }
                    }

                    //Measure edges along the current rake rectangle
                    using (new HDevDisposeHelper())
                    {
                        hv_MeasureHandle.Dispose();
                        // The measure handle uses the same center, angle and half-lengths as the
                        // drawn rectangle, so the contour in Regions shows exactly the area that
                        // is evaluated. The edge profile runs along Phi, and values are sampled by
                        // nearest-neighbor interpolation.
                        HOperatorSet.GenMeasureRectangle2(hv_RowEdge, hv_ColEdge, hv_Phi,
                            hv_DetectHeight / 2, hv_DetectWidth_COPY_INP_TMP / 2, hv_Width,
                            hv_Height, "nearest_neighbor", out hv_MeasureHandle);
                    }
                    // Any Transition other than exactly "negative" or "positive" becomes "all";
                    // for example, "rising" is treated as "all". After the first pass the value is
                    // already normalized, so later passes keep it unchanged.
                    if ((int)(new HTuple(hv_TransitionMode.TupleEqual("negative"))) != 0)
                    {
                        hv_TransitionMode.Dispose();
                        hv_TransitionMode = "negative";
                    }
                    else if ((int)(new HTuple(hv_TransitionMode.TupleEqual("positive"))) != 0)
                    {
                        hv_TransitionMode.Dispose();
                        hv_TransitionMode = "positive";
                    }
                    else
                    {
                        hv_TransitionMode.Dispose();
                        hv_TransitionMode = "all";
                    }
                    // Likewise, only "first" and "last" are kept and anything else becomes "all".
                    // With "first" or "last" MeasurePos returns at most one edge, so the maximum
                    // search below simply takes that edge.
                    if ((int)(new HTuple(hv_SelectMode.TupleEqual("first"))) != 0)
                    {
                        hv_SelectMode.Dispose();
                        hv_SelectMode = "first";
                    }
                    else if ((int)(new HTuple(hv_SelectMode.TupleEqual("last"))) != 0)
                    {
                        hv_SelectMode.Dispose();
                        hv_SelectMode = "last";
                    }
                    else
                    {
                        hv_SelectMode.Dispose();
                        hv_SelectMode = "all";
                    }
                    hv_RowMeasure.Dispose(); hv_ColMeasure.Dispose(); hv_Amplitude.Dispose(); hv_Distance.Dispose();
                    // Sigma sets the smoothing of the profile and Threshold the minimum edge
                    // amplitude. Row, column and signed amplitude come back as parallel tuples,
                    // one entry per edge found.
                    HOperatorSet.MeasurePos(ho_Image, hv_MeasureHandle, hv_Sigma, hv_Threshold,
                        hv_TransitionMode, hv_SelectMode, out hv_RowMeasure, out hv_ColMeasure, out hv_Amplitude,
                        out hv_Distance);
                    // The handle is closed before the possible continue below, so a rectangle with
                    // no edges does not leave its handle open.
                    HOperatorSet.CloseMeasure(hv_MeasureHandle);
                    hv_PointRow.Dispose();
                    // These values are reset for every rectangle so that the previous rectangle's
                    // strongest edge cannot be carried over.
                    hv_PointRow = 0;
                    hv_PointColumn.Dispose();
                    hv_PointColumn = 0;
                    hv_MaxAmplitude.Dispose();
                    hv_MaxAmplitude = 0;
                    hv_Number.Dispose();
                    HOperatorSet.TupleLength(hv_RowMeasure, out hv_Number);
                    // A rectangle with no edges adds no point, which is why a result index cannot
                    // be mapped back to a rectangle index.
                    if ((int)(new HTuple(hv_Number.TupleLess(1))) != 0)
                    {
                        continue;
                    }
                    HTuple end_val147 = hv_Number - 1;
                    HTuple step_val147 = 1;
                    // The edge with the largest absolute amplitude wins, and the strict comparison
                    // keeps the earliest one on a tie. For amplitudes −35, 20 and 35, index 0 is
                    // chosen, because the later 35 is not greater than 35.
                    for (hv_I = 0; hv_I.Continue(end_val147, step_val147); hv_I = hv_I.TupleAdd(step_val147))
                    {
                        if ((int)(new HTuple(((hv_Amplitude.TupleSelect(hv_I)).TupleAbs()).TupleGreater(hv_MaxAmplitude))) != 0)
                        {
                            hv_PointRow.Dispose();
                            using (new HDevDisposeHelper())
                            {
                                hv_PointRow = hv_RowMeasure.TupleSelect(hv_I);
                            }
                            hv_PointColumn.Dispose();
                            using (new HDevDisposeHelper())
                            {
                                hv_PointColumn = hv_ColMeasure.TupleSelect(hv_I);
                            }
                            hv_MaxAmplitude.Dispose();
                            using (new HDevDisposeHelper())
                            {
                                hv_MaxAmplitude = (hv_Amplitude.TupleSelect(hv_I)).TupleAbs();
                            }
                        }
                    }
                    // MaxAmplitude stays 0 only if no edge had a nonzero magnitude; only otherwise
                    // is the chosen point appended. TupleConcat builds a new tuple before the old
                    // one is disposed.
                    if ((int)(new HTuple(hv_MaxAmplitude.TupleGreater(0))) != 0)
                    {
                        using (new HDevDisposeHelper())
                        {
                            HTuple ExpTmpLocalVar_ResultRow = hv_ResultRow.TupleConcat(hv_PointRow);
                            hv_ResultRow.Dispose();
                            hv_ResultRow = ExpTmpLocalVar_ResultRow;
                        }
                        using (new HDevDisposeHelper())
                        {
                            HTuple ExpTmpLocalVar_ResultColumn = hv_ResultColumn.TupleConcat(hv_PointColumn);
                            hv_ResultColumn.Dispose();
                            hv_ResultColumn = ExpTmpLocalVar_ResultColumn;
                        }
                    }
                }


                // On the normal path only the locals are disposed. Regions, ResultRow and
                // ResultColumn pass to the caller, which then owns them.
                ho_Circle.Dispose();
                ho_Circle1.Dispose();
                ho_Rectangle.Dispose();

                hv_DetectWidth_COPY_INP_TMP.Dispose();
                hv_SelectMode.Dispose();
                hv_TransitionMode.Dispose();
                hv_Width.Dispose();
                hv_Height.Dispose();
                hv_Index.Dispose();
                hv_Phi.Dispose();
                hv_RowEdge.Dispose();
                hv_ColEdge.Dispose();
                hv_PhiStart.Dispose();
                hv_PhiEnd.Dispose();
                hv_StepPhi.Dispose();
                hv_CenterPhi.Dispose();
                hv_CenterRadius.Dispose();
                hv_RowMeasure.Dispose();
                hv_ColMeasure.Dispose();
                hv_Amplitude.Dispose();
                hv_Distance.Dispose();
                hv_MeasureHandle.Dispose();
                hv_ColCenter.Dispose();
                hv_RowStart.Dispose();
                hv_RowCenter.Dispose();
                hv_ColStart.Dispose();
                hv_PointRow.Dispose();
                hv_PointColumn.Dispose();
                hv_MaxAmplitude.Dispose();
                hv_Number.Dispose();
                hv_I.Dispose();

                return;
            }
            catch (HalconException HDevExpDefaultException)
            {
                // The exception path frees the same locals and rethrows the original
                // HalconException, so the caller sees the operator error unchanged.
                ho_Circle.Dispose();
                ho_Circle1.Dispose();
                ho_Rectangle.Dispose();
                hv_DetectWidth_COPY_INP_TMP.Dispose();
                hv_SelectMode.Dispose();
                hv_TransitionMode.Dispose();
                hv_Width.Dispose();
                hv_Height.Dispose();
                hv_Index.Dispose();
                hv_Phi.Dispose();
                hv_RowEdge.Dispose();
                hv_ColEdge.Dispose();
                hv_PhiStart.Dispose();
                hv_PhiEnd.Dispose();
                hv_StepPhi.Dispose();
                hv_CenterPhi.Dispose();
                hv_CenterRadius.Dispose();
                hv_RowMeasure.Dispose();
                hv_ColMeasure.Dispose();
                hv_Amplitude.Dispose();
                hv_Distance.Dispose();
                hv_MeasureHandle.Dispose();
                hv_ColCenter.Dispose();
                hv_RowStart.Dispose();
                hv_RowCenter.Dispose();
                hv_ColStart.Dispose();
                hv_PointRow.Dispose();
                hv_PointColumn.Dispose();
                hv_MaxAmplitude.Dispose();
                hv_Number.Dispose();
                hv_I.Dispose();

                throw HDevExpDefaultException;
            }
        }

        /// <summary>
        /// Builds the same arcs and rake rectangles as RakeEllipse, with the same angle step and
        /// mean radius, but runs no measurement and does not check the image bounds. Every one of
        /// the Elements rectangles is therefore added to Regions, and ResultRow and ResultColumn
        /// come back as the empty tuples created below.
        /// </summary>
        public static void GetRakeEllipseRegions(HObject ho_Image, out HObject ho_Regions, HTuple hv_Elements, HTuple hv_DetectHeight, HTuple hv_DetectWidth, HTuple hv_Sigma, HTuple hv_Threshold, HTuple hv_Transition, HTuple hv_Select, HTuple hv_CenterRow, HTuple hv_CenterColumn, HTuple hv_Radius1, HTuple hv_Radius2, HTuple hv_StartPhi, HTuple hv_EndPhi, out HTuple hv_ResultRow, out HTuple hv_ResultColumn)
        {



            // Local iconic variables 

            HObject ho_Circle, ho_Circle1 = null;
            HObject ho_Rectangle = null;


            // Local control variables 

            HTuple hv_SelectMode = new HTuple(), hv_TransitionMode = new HTuple();
            // As in RakeEllipse, the copy exists so that the cleanup releases it and not the
            // caller's DetectWidth.
            HTuple hv_DetectWidth_COPY_INP_TMP = new HTuple(hv_DetectWidth);
            HTuple hv_PhiStart = new HTuple(), hv_PhiEnd = new HTuple();
            HTuple hv_StepPhi = new HTuple(), hv_CenterRadius = new HTuple();
            HTuple hv_Index = new HTuple(), hv_CenterPhi = new HTuple();
            HTuple hv_RowEdge = new HTuple(), hv_ColEdge = new HTuple();
            HTuple hv_Phi = new HTuple();
            HTuple hv_RowStart = new HTuple(), hv_ColStart = new HTuple();
            HTuple hv_RowCenter = new HTuple(), hv_ColCenter = new HTuple();
            // Initialize local and output iconic variables 
            HOperatorSet.GenEmptyObj(out ho_Regions);
            HOperatorSet.GenEmptyObj(out ho_Circle);
            HOperatorSet.GenEmptyObj(out ho_Circle1);
            HOperatorSet.GenEmptyObj(out ho_Rectangle);
            hv_ResultRow = new HTuple();
            hv_ResultColumn = new HTuple();
            try
            {


                //Create rake
                hv_SelectMode.Dispose();
                hv_SelectMode = new HTuple(hv_Select);
                hv_TransitionMode.Dispose();
                hv_TransitionMode = new HTuple(hv_Transition);
                hv_PhiStart.Dispose();
                hv_PhiStart = hv_StartPhi;
                hv_PhiEnd.Dispose();
                hv_PhiEnd = hv_EndPhi;
                ho_Regions.Dispose();
                HOperatorSet.GenEmptyObj(out ho_Regions);
                hv_ResultRow.Dispose();
                hv_ResultRow = new HTuple();
                hv_ResultColumn.Dispose();
                hv_ResultColumn = new HTuple();

                //Show rake
                using (new HDevDisposeHelper())
                {
                    ho_Circle.Dispose();
                    // This arc and the optional second arc below match the ones RakeEllipse draws
                    // for the same inputs.
                    HOperatorSet.GenCircleContourXld(out ho_Circle, hv_CenterRow, hv_CenterColumn,
                        hv_Radius1, hv_PhiStart, hv_PhiEnd, "positive", 1);
                }
                if ((int)(new HTuple(hv_Radius2.TupleNotEqual(hv_Radius1))) != 0)
                {
                    using (new HDevDisposeHelper())
                    {
                        ho_Circle1.Dispose();
                        HOperatorSet.GenCircleContourXld(out ho_Circle1, hv_CenterRow, hv_CenterColumn,
                            hv_Radius2, hv_PhiStart, hv_PhiEnd, "positive", 1);
                    }
                    using (new HDevDisposeHelper())
                    {
                        HObject ExpTmpOutVar_0;
                        HOperatorSet.ConcatObj(ho_Circle, ho_Circle1, out ExpTmpOutVar_0);
                        ho_Circle.Dispose();
                        ho_Circle = ExpTmpOutVar_0;
                    }
                }
                {
                    HObject ExpTmpOutVar_0;
                    HOperatorSet.ConcatObj(ho_Regions, ho_Circle, out ExpTmpOutVar_0);
                    ho_Regions.Dispose();
                    ho_Regions = ExpTmpOutVar_0;
                }

                //To avoid missing the potential first or the last point of the ring,
                //the angle increment is calculated in a manner that it is a small
                //fraction of the angle extent of the circle's arc
                hv_StepPhi.Dispose();
                using (new HDevDisposeHelper())
                {
                    // With Elements 2, StepPhi equals the full arc extent, so exactly two
                    // rectangles are made, one at StartPhi and one at EndPhi.
                    hv_StepPhi = (hv_PhiEnd - hv_PhiStart) / (hv_Elements - 1);
                }

                //Iterate over rectangles to evaluate the ring
                //First, add a rectangle to the ring so that
                //the ring fits in between
                hv_CenterRadius.Dispose();
                using (new HDevDisposeHelper())
                {
                    // The rectangles are centered midway between the two radii, as in RakeEllipse.
                    hv_CenterRadius = (hv_Radius1 + hv_Radius2) / 2.0;
                }
                HTuple end_val64 = hv_Elements - 1;
                HTuple step_val64 = 1;
                // There is no bounds test in this loop, so rectangles are generated even where
                // their centers fall outside the image.
                for (hv_Index = 0; hv_Index.Continue(end_val64, step_val64); hv_Index = hv_Index.TupleAdd(step_val64))
                {
                    //Calculate the center of the rectangle
                    hv_CenterPhi.Dispose();
                    using (new HDevDisposeHelper())
                    {
                        hv_CenterPhi = hv_PhiStart + (hv_Index * hv_StepPhi);
                    }
                    hv_RowEdge.Dispose();
                    using (new HDevDisposeHelper())
                    {
                        // The negated angle gives the image-row convention; phi π/2 places the
                        // rectangle above the center.
                        hv_RowEdge = hv_CenterRow + (hv_CenterRadius * (-hv_CenterPhi).TupleSin()
                            );
                    }
                    hv_ColEdge.Dispose();
                    using (new HDevDisposeHelper())
                    {
                        hv_ColEdge = hv_CenterColumn + (hv_CenterRadius * (-hv_CenterPhi).TupleCos()
                            );
                    }
                    hv_Phi.Dispose();
                    using (new HDevDisposeHelper())
                    {
                        hv_Phi = hv_CenterPhi.Clone();
                    }

                    //Make a rectangle out of the center and the extend
                    using (new HDevDisposeHelper())
                    {
                        ho_Rectangle.Dispose();
                        // The half-lengths follow the same rule as in RakeEllipse: DetectHeight/2
                        // runs radially and DetectWidth/2 runs along the arc.
                        HOperatorSet.GenRectangle2ContourXld(out ho_Rectangle, hv_RowEdge, hv_ColEdge,
                            hv_Phi, hv_DetectHeight / 2, hv_DetectWidth_COPY_INP_TMP / 2);
                    }

                    //Generate rake from rectangles
                    {
                        HObject ExpTmpOutVar_0;
                        // Rectangles are appended in angle order after the arcs. HALCON object
                        // indices start at 1, so with two arcs the rectangle for Index i is object
                        // i + 3, and with one arc it is object i + 2.
                        HOperatorSet.ConcatObj(ho_Regions, ho_Rectangle, out ExpTmpOutVar_0);
                        ho_Regions.Dispose();
                        ho_Regions = ExpTmpOutVar_0;
                    }

                    //For the first rectangle, calculate the points a quarter
                    //of the detect height before and after its center

                    if ((int)(new HTuple(hv_Index.TupleEqual(0))) != 0)
                    {
                        using (new HDevDisposeHelper())
                        {
                            hv_RowStart.Dispose();
                            hv_RowStart = hv_RowEdge - (((-hv_Phi).TupleSin()) * (hv_DetectHeight / 4));
                        }
                        using (new HDevDisposeHelper())
                        {
                            hv_ColStart.Dispose();
                            hv_ColStart = hv_ColEdge - (((-hv_Phi).TupleCos()) * (hv_DetectHeight / 4));
                        }
                        using (new HDevDisposeHelper())
                        {
                            hv_RowCenter.Dispose();
                            hv_RowCenter = hv_RowEdge + (((-hv_Phi).TupleSin()) * (hv_DetectHeight / 4));
                        }
                        using (new HDevDisposeHelper())
                        {
                            hv_ColCenter.Dispose();
                            hv_ColCenter = hv_ColEdge + (((-hv_Phi).TupleCos()) * (hv_DetectHeight / 4));
                        }
                    }

                }


                // Only locals are released here; Regions belongs to the caller.
                ho_Circle.Dispose();
                ho_Circle1.Dispose();
                ho_Rectangle.Dispose();

                hv_DetectWidth_COPY_INP_TMP.Dispose();
                hv_SelectMode.Dispose();
                hv_TransitionMode.Dispose();
                hv_Index.Dispose();
                hv_Phi.Dispose();
                hv_RowEdge.Dispose();
                hv_ColEdge.Dispose();
                hv_PhiStart.Dispose();
                hv_PhiEnd.Dispose();
                hv_StepPhi.Dispose();
                hv_CenterPhi.Dispose();
                hv_CenterRadius.Dispose();
                hv_RowCenter.Dispose();
                hv_RowStart.Dispose();
                hv_ColCenter.Dispose();
                hv_ColStart.Dispose();

                return;
            }
            catch (HalconException HDevExpDefaultException)
            {
                // The catch path mirrors the normal cleanup and then rethrows.
                ho_Circle.Dispose();
                ho_Circle1.Dispose();
                ho_Rectangle.Dispose();
                hv_DetectWidth_COPY_INP_TMP.Dispose();
                hv_SelectMode.Dispose();
                hv_TransitionMode.Dispose();
                hv_Index.Dispose();
                hv_Phi.Dispose();
                hv_RowEdge.Dispose();
                hv_ColEdge.Dispose();
                hv_PhiStart.Dispose();
                hv_PhiEnd.Dispose();
                hv_StepPhi.Dispose();
                hv_CenterPhi.Dispose();
                hv_CenterRadius.Dispose();
                hv_RowCenter.Dispose();
                hv_RowStart.Dispose();
                hv_ColCenter.Dispose();
                hv_ColStart.Dispose();

                throw HDevExpDefaultException;
            }
        }
        // Local procedures 
        private static void GenArrowContourXld(out HObject ho_Arrow, HTuple hv_Row1, HTuple hv_Column1,
    HTuple hv_Row2, HTuple hv_Column2, HTuple hv_HeadLength, HTuple hv_HeadWidth)
        {




            // Local iconic variables 

            HObject ho_TempArrow;


            // Local control variables 

            HTuple hv_Length = new HTuple(), hv_ZeroLengthIndices = new HTuple();
            // Every local tuple is created up front so that both exit paths can dispose all of
            // them without checking which ones were assigned.
            HTuple hv_DR = new HTuple(), hv_DC = new HTuple(), hv_HalfHeadWidth = new HTuple();
            HTuple hv_RowP1 = new HTuple(), hv_ColP1 = new HTuple();
            HTuple hv_RowP2 = new HTuple(), hv_ColP2 = new HTuple();
            HTuple hv_Index = new HTuple(), hv_Max = new HTuple();
            HTuple hv_Min = new HTuple(), hv_Step = new HTuple();
            // Initialize local and output iconic variables 
            HOperatorSet.GenEmptyObj(out ho_Arrow);
            HOperatorSet.GenEmptyObj(out ho_TempArrow);
            try
            {
                //This procedure generates arrow shaped XLD contours,
                //pointing from (Row1, Column1) to (Row2, Column2).
                //If starting and end point are identical, a contour consisting
                //of a single point is returned.
                //
                //input parameteres:
                //Row1, Column1: Coordinates of the arrows' starting points
                //Row2, Column2: Coordinates of the arrows' end points
                //HeadLength, HeadWidth: Size of the arrow heads in pixels
                //
                //output parameter:
                //Arrow: The resulting XLD contour
                //
                //The input tuples Row1, Column1, Row2, and Column2 have to be of
                //the same length.
                //HeadLength and HeadWidth either have to be of the same length as
                //Row1, Column1, Row2, and Column2 or have to be a single element.
                //If one of the above restrictions is violated, an error will occur.
                //
                //
                //Init
                hv_Length.Dispose();
                // Length holds one distance per start/end pair. The row and column tuples must
                // have matching lengths for this and the later element-wise arithmetic.
                HOperatorSet.DistancePp(hv_Row1, hv_Column1, hv_Row2, hv_Column2, out hv_Length);
                //
                //Calculate the arrow length
                hv_ZeroLengthIndices.Dispose();
                using (new HDevDisposeHelper())
                {
                    // TupleFind returns -1 when no length is zero, which the test below relies on.
                    hv_ZeroLengthIndices = hv_Length.TupleFind(0);
                }
                // A zero-length arrow gets its end point set to its start and its length set to
                // 0.1, so the divisions below never divide by zero. Its DR and DC then become 0,
                // and all six polygon points fall on the start point.
                if ((int)(new HTuple(hv_ZeroLengthIndices.TupleNotEqual(-1))) != 0)
                {
                    using (new HDevDisposeHelper())
                    {
                        {
                            HTuple
                              ExpTmpLocalVar_Row2 = hv_Row2.TupleReplace(hv_ZeroLengthIndices,
                                hv_Row1.TupleSelect(hv_ZeroLengthIndices));
                            hv_Row2.Dispose();
                            hv_Row2 = ExpTmpLocalVar_Row2;
                        }
                    }
                    using (new HDevDisposeHelper())
                    {
                        {
                            HTuple
                              ExpTmpLocalVar_Column2 = hv_Column2.TupleReplace(hv_ZeroLengthIndices,
                                hv_Column1.TupleSelect(hv_ZeroLengthIndices));
                            hv_Column2.Dispose();
                            hv_Column2 = ExpTmpLocalVar_Column2;
                        }
                    }
                    using (new HDevDisposeHelper())
                    {
                        {
                            HTuple
                              ExpTmpLocalVar_Length = hv_Length.TupleReplace(hv_ZeroLengthIndices,
                                0.1);
                            hv_Length.Dispose();
                            hv_Length = ExpTmpLocalVar_Length;
                        }
                    }
                }
                //
                //Calculate auxiliary variables.
                hv_DR.Dispose();
                using (new HDevDisposeHelper())
                {
                    // DR and DC are the unit-direction components from start to end; DC together
                    // with −DR gives the perpendicular used for the head width.
                    hv_DR = ((1.0 * (hv_Row2 - hv_Row1)) / hv_Length
                        );
                }
                hv_DC.Dispose();
                using (new HDevDisposeHelper())
                {
                    hv_DC = ((1.0 * (hv_Column2 - hv_Column1)) / hv_Length
                        );
                }
                hv_HalfHeadWidth.Dispose();
                using (new HDevDisposeHelper())
                {
                    hv_HalfHeadWidth = hv_HeadWidth / 2.0;
                }
                //
                //Calculate end points of the arrow head.
                hv_RowP1.Dispose();
                using (new HDevDisposeHelper())
                {
                    // The head's base lies HeadLength back from the tip, offset by half the head
                    // width to each side. For start (0, 0), end (0, 10), HeadLength 4 and
                    // HeadWidth 4: Length is 10, DR 0, DC 1, so P1 is (2, 6) and P2 is (−2, 6).
                    hv_RowP1 = hv_Row1 + (((hv_Length - hv_HeadLength) * hv_DR) + (hv_HalfHeadWidth * hv_DC)
                        );
                }
                hv_ColP1.Dispose();
                using (new HDevDisposeHelper())
                {
                    hv_ColP1 = hv_Column1 + (((hv_Length - hv_HeadLength) * hv_DC) - (hv_HalfHeadWidth * hv_DR)
                        );
                }
                hv_RowP2.Dispose();
                using (new HDevDisposeHelper())
                {
                    hv_RowP2 = hv_Row1 + (((hv_Length - hv_HeadLength) * hv_DR) - (hv_HalfHeadWidth * hv_DC)
                        );
                }
                hv_ColP2.Dispose();
                using (new HDevDisposeHelper())
                {
                    hv_ColP2 = hv_Column1 + (((hv_Length - hv_HeadLength) * hv_DC) + (hv_HalfHeadWidth * hv_DR)
                        );
                }
                //
                //Finally create output XLD contour for each input point pair
                ho_Arrow.Dispose();
                HOperatorSet.GenEmptyObj(out ho_Arrow);
                hv_Index.Dispose();
                using (new HDevDisposeHelper())
                {
                    // Index first holds the number of arrows and is then reused as the loop
                    // variable, running from 0 to that number minus 1.
                    hv_Index = new HTuple(hv_Length.TupleLength()
                        );
                }
                hv_Max.Dispose();
                using (new HDevDisposeHelper())
                {
                    hv_Max = hv_Index - 1;
                }
                hv_Min.Dispose();
                hv_Min = 0;
                hv_Step.Dispose();
                hv_Step = 1;
                HTuple end_val74 = hv_Max;
                HTuple step_val74 = hv_Step;
                for (hv_Index = hv_Min; hv_Index.Continue(end_val74, step_val74); hv_Index = hv_Index.TupleAdd(step_val74))
                {
                    ho_TempArrow.Dispose();
                    using (new HDevDisposeHelper())
                    {
                        // The points run start, end, P1, end, P2, end, so one open polyline draws
                        // the shaft and both strokes of the head without lifting at the tip.
                        HOperatorSet.GenContourPolygonXld(out ho_TempArrow, ((((((((((((hv_Row1.TupleSelect(
                            hv_Index))).TupleConcat(hv_Row2.TupleSelect(hv_Index)))).TupleConcat(hv_RowP1.TupleSelect(
                            hv_Index)))).TupleConcat(hv_Row2.TupleSelect(hv_Index)))).TupleConcat(hv_RowP2.TupleSelect(
                            hv_Index)))).TupleConcat(hv_Row2.TupleSelect(hv_Index)))), (((((((((((hv_Column1.TupleSelect(
                            hv_Index))).TupleConcat(hv_Column2.TupleSelect(hv_Index)))).TupleConcat(hv_ColP1.TupleSelect(
                            hv_Index)))).TupleConcat(hv_Column2.TupleSelect(hv_Index)))).TupleConcat(hv_ColP2.TupleSelect(
                            hv_Index)))).TupleConcat(hv_Column2.TupleSelect(hv_Index))));
                    }
                    {
                        HObject ExpTmpOutVar_0;
                        // Each arrow is appended as its own contour, so Arrow has one object per
                        // input pair, in input order.
                        HOperatorSet.ConcatObj(ho_Arrow, ho_TempArrow, out ExpTmpOutVar_0);
                        ho_Arrow.Dispose();
                        ho_Arrow = ExpTmpOutVar_0;
                    }
                }
                //
                ho_TempArrow.Dispose();

                hv_Length.Dispose();
                hv_ZeroLengthIndices.Dispose();
                hv_DR.Dispose();
                hv_DC.Dispose();
                hv_HalfHeadWidth.Dispose();
                hv_RowP1.Dispose();
                hv_ColP1.Dispose();
                hv_RowP2.Dispose();
                hv_ColP2.Dispose();
                hv_Index.Dispose();
                hv_Max.Dispose();
                hv_Min.Dispose();
                hv_Step.Dispose();

                return;
            }
            catch (HalconException HDevExpDefaultException)
            {
                // On a HALCON error the same locals are freed and the exception is rethrown
                // unchanged.
                ho_TempArrow.Dispose();

                hv_Length.Dispose();
                hv_ZeroLengthIndices.Dispose();
                hv_DR.Dispose();
                hv_DC.Dispose();
                hv_HalfHeadWidth.Dispose();
                hv_RowP1.Dispose();
                hv_ColP1.Dispose();
                hv_RowP2.Dispose();
                hv_ColP2.Dispose();
                hv_Index.Dispose();
                hv_Max.Dispose();
                hv_Min.Dispose();
                hv_Step.Dispose();

                throw HDevExpDefaultException;
            }
        }
    }

}
