/*
 * Finds edge points along a line segment using a rake of measure rectangles. Rake spaces Elements
 * rectangles evenly from (Row1, Column1) to (Row2, Column2), each turned a right angle from the
 * segment. It measures edges across each rectangle with HALCON's 1-D measuring and keeps, per
 * rectangle, the edge with the largest absolute amplitude, returning those points and the
 * rectangle contours. GetRakeRegions builds the rectangle contours the same way but does not skip
 * centres outside the image and measures nothing, so its point tuples come back empty. Both
 * methods release their local tuples and objects before returning and, on a HalconException,
 * before rethrowing it.
 */
using HalconDotNet;
using Newtonsoft.Json;
using OpenCvSharp;
using OpenCvSharp.Extensions;
using SmartMore.ViMo.Inference;
using SmartMore.ViMo.Inference.Models;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.Security.Cryptography;
using System.Security.Policy;
using System.Transactions;
using System.Windows.Forms.VisualStyles;
using ZXing;
using ZXing.Common;

namespace DaldaRel.Alogrithms
{
    public partial class TAlgorithm : BaseProcess
    {
        /// <summary>
        /// DetectHeight is the length of each measuring profile across the segment and DetectWidth
        /// its extent along the segment. Sigma and Threshold are passed to MeasurePos. Transition
        /// is "positive", "negative" or, for anything else, "all"; Select is likewise "first",
        /// "last" or "all". ResultRow and ResultColumn hold one point per rectangle that found an
        /// edge, so they can be shorter than Elements, and their positions do not map to rectangle
        /// indices.
        /// </summary>
        public static void Rake(HObject ho_Image, out HObject ho_Regions,
    HTuple hv_Elements, HTuple hv_DetectHeight, HTuple hv_DetectWidth,
    HTuple hv_Sigma, HTuple hv_Threshold, HTuple hv_Transition, HTuple hv_Select,
    HTuple hv_Row1, HTuple hv_Column1, HTuple hv_Row2, HTuple hv_Column2,
    out HTuple hv_ResultRow, out HTuple hv_ResultColumn)
        {
            // Local iconic variables 

            HObject ho_Rectangle = null, ho_MeasureContours = null;
            HObject ho_EmptyRegion = null, ho_ResultRegion = null;

            // Local control variables 

            HTuple hv_MsrHandle_Measure = new HTuple();
            HTuple hv_Width = new HTuple(), hv_Height = new HTuple();
            HTuple hv_Row = new HTuple(), hv_Column = new HTuple();
            // The _COPY_INP_TMP tuples are working copies, so the caller's DetectWidth, Select and
            // Transition tuples are not replaced when the loop reassigns them.
            HTuple hv_Phi = new HTuple(), hv_DetectWidth_COPY_INP_TMP = new HTuple(hv_DetectWidth);
            HTuple hv_Select_COPY_INP_TMP = new HTuple(hv_Select);
            HTuple hv_Transition_COPY_INP_TMP = new HTuple(hv_Transition);
            HTuple hv_Index = new HTuple(), hv_Dist = new HTuple();
            HTuple hv_RowL1 = new HTuple(), hv_RowL2 = new HTuple();
            HTuple hv_ColumnL1 = new HTuple(), hv_ColumnL2 = new HTuple();
            HTuple hv_RowEdge = new HTuple(), hv_ColumnEdge = new HTuple();
            HTuple hv_EdgeCount = new HTuple(), hv_Amplitude = new HTuple();
            HTuple hv_Distance = new HTuple(), hv_AmplitudeMax = new HTuple();
            HTuple hv_RowMax = new HTuple(), hv_ColumnMax = new HTuple();
            HTuple hv_EdgeIndex = new HTuple();
            // Initialize local and output iconic variables 

            HOperatorSet.GenEmptyObj(out ho_Regions);
            HOperatorSet.GenEmptyObj(out ho_Rectangle);
            HOperatorSet.GenEmptyObj(out ho_MeasureContours);
            HOperatorSet.GenEmptyObj(out ho_EmptyRegion);
            HOperatorSet.GenEmptyObj(out ho_ResultRegion);
            hv_ResultRow = new HTuple();
            hv_ResultColumn = new HTuple();

            try
            {
                hv_Select_COPY_INP_TMP.Dispose();
                hv_Select_COPY_INP_TMP = new HTuple(hv_Select);
                hv_Transition_COPY_INP_TMP.Dispose();
                hv_Transition_COPY_INP_TMP = new HTuple(hv_Transition);
                hv_Width.Dispose(); hv_Height.Dispose();
                // Width and Height bound the centre check in the loop and are also passed to
                // GenMeasureRectangle2, which needs the image size.
                HOperatorSet.GetImageSize(ho_Image, out hv_Width, out hv_Height);
                ho_Regions.Dispose();
                HOperatorSet.GenEmptyObj(out ho_Regions);
                hv_ResultRow.Dispose();
                hv_ResultRow = new HTuple();
                hv_ResultColumn.Dispose();
                hv_ResultColumn = new HTuple();
                //****highlight gen regions****
                HOperatorSet.ConcatObj(ho_Regions, ho_EmptyRegion, out ho_ResultRegion);
                ho_Regions.Dispose();
                ho_Regions = ho_ResultRegion;
                hv_Phi.Dispose();
                // AngleLx gives the segment's direction against the column axis. Adding 90° makes
                // each rectangle's main axis, and so its measuring profile, run across the
                // segment. Example: a left-to-right horizontal segment gives Phi = 90°, so the
                // profiles run vertically.
                HOperatorSet.AngleLx(hv_Row1, hv_Column1, hv_Row2, hv_Column2, out hv_Phi);
                using (new HDevDisposeHelper())
                {
                    HTuple ExpTmpLocalVar_Phi = hv_Phi + new HTuple(90).TupleRad();
                    hv_Phi.Dispose();
                    hv_Phi = ExpTmpLocalVar_Phi;
                }

                HTuple end_val = hv_Elements;
                HTuple step_val = 1;
                // Index runs from 1 to Elements inclusive. With Elements of 0 or less the body
                // never runs, and every output stays empty.
                for (hv_Index = 1; hv_Index.Continue(end_val, step_val); hv_Index = hv_Index.TupleAdd(step_val))
                {
                    // A single element sits at the segment's midpoint and is as wide as the whole
                    // segment. The segment length replaces DetectWidth for both the contour and
                    // the measure handle.
                    if ((int)(new HTuple(hv_Elements.TupleEqual(1))) != 0)
                    {
                        hv_Row.Dispose();
                        using (new HDevDisposeHelper())
                        {
                            hv_Row = (hv_Row1 + hv_Row2) * 0.5;
                        }
                        hv_Column.Dispose();
                        using (new HDevDisposeHelper())
                        {
                            hv_Column = (hv_Column1 + hv_Column2) * 0.5;
                        }
                        // Centres outside the image (row outside 0..Height−1 or column outside
                        // 0..Width−1) are skipped entirely: no contour is added and no measurement
                        // is made for them.
                        if ((int)(new HTuple(new HTuple(new HTuple(hv_Row.TupleGreater(hv_Height - 1)).TupleOr(
                            new HTuple(hv_Row.TupleLess(0)))).TupleOr(new HTuple(hv_Column.TupleGreater(hv_Width - 1)))).TupleOr(
                            new HTuple(hv_Column.TupleLess(0)))) != 0)
                        {
                            continue;
                        }
                        hv_Dist.Dispose();
                        // DistancePp gives the segment length. For example, (0,0) to (30,40) gives
                        // 50, so the lone rectangle reaches 25 on either side of the midpoint
                        // along the segment.
                        HOperatorSet.DistancePp(hv_Row1, hv_Column1, hv_Row2, hv_Column2, out hv_Dist);
                        hv_DetectWidth_COPY_INP_TMP.Dispose();
                        hv_DetectWidth_COPY_INP_TMP = new HTuple(hv_Dist);
                        ho_Rectangle.Dispose();
                        using (new HDevDisposeHelper())
                        {
                            HOperatorSet.GenRectangle2ContourXld(out ho_Rectangle, hv_Row, hv_Column,
                                hv_Phi, hv_DetectHeight / 2, hv_Dist / 2);
                        }
                    }
                    else
                    {
                        hv_Row.Dispose();
                        using (new HDevDisposeHelper())
                        {
                            // Linear interpolation from the first end point to the second.
                            // Example: Elements = 3 with Row1 = 0 and Row2 = 100 gives rows 0, 50
                            // and 100, so the first and last rectangles sit exactly on the end
                            // points.
                            hv_Row = hv_Row1 + (((hv_Row2 - hv_Row1)) * (hv_Index - 1)) / (hv_Elements - 1);
                        }
                        hv_Column.Dispose();
                        using (new HDevDisposeHelper())
                        {
                            hv_Column = hv_Column1 + (((hv_Column2 - hv_Column1)) * (hv_Index - 1)) / (hv_Elements - 1);
                        }
                        if ((int)(new HTuple(new HTuple(new HTuple(hv_Row.TupleGreater(hv_Height - 1)).TupleOr(
                            new HTuple(hv_Row.TupleLess(0)))).TupleOr(new HTuple(hv_Column.TupleGreater(
                            hv_Width - 1)))).TupleOr(new HTuple(hv_Column.TupleLess(0)))) != 0)
                        {
                            continue;
                        }
                        ho_Rectangle.Dispose();
                        using (new HDevDisposeHelper())
                        {
                            HOperatorSet.GenRectangle2ContourXld(out ho_Rectangle, hv_Row, hv_Column,
                                hv_Phi, hv_DetectHeight / 2, hv_DetectWidth_COPY_INP_TMP / 2);
                        }
                    }
                   

                    // The contour is appended before measuring. Regions therefore holds one
                    // contour per rectangle whose centre is inside the image, whether or not that
                    // rectangle yields an edge.
                    HOperatorSet.ConcatObj(ho_Regions, ho_Rectangle, out ho_ResultRegion);
                    ho_Regions.Dispose();
                    ho_Regions = ho_ResultRegion;
                    // Computed only for Index 1, and only when its centre was inside the image:
                    // the two ends of the first measuring axis, DetectHeight/2 from the centre.
                    // RowL1/ColumnL1 lies in the Phi direction (the row falls as sin Phi rises)
                    // and RowL2/ColumnL2 lies the opposite way.
                    if ((int)(new HTuple(hv_Index.TupleEqual(1))) != 0)
                    {
                        hv_RowL1.Dispose();
                        using (new HDevDisposeHelper())
                        {
                            hv_RowL1 = hv_Row + ((hv_DetectHeight / 2) * ((-hv_Phi).TupleSin()));
                        }
                        hv_RowL2.Dispose();
                        using (new HDevDisposeHelper())
                        {
                            hv_RowL2 = hv_Row - ((hv_DetectHeight / 2) * ((-hv_Phi).TupleSin()));
                        }
                        hv_ColumnL1.Dispose();
                        using (new HDevDisposeHelper())
                        {
                            hv_ColumnL1 = hv_Column + ((hv_DetectHeight / 2) * ((-hv_Phi).TupleCos()));
                        }
                        hv_ColumnL2.Dispose();
                        using (new HDevDisposeHelper())
                        {
                            hv_ColumnL2 = hv_Column - ((hv_DetectHeight / 2) * ((-hv_Phi).TupleCos()));
                        }
                    }
                    // The handle uses the same centre, angle and half lengths as the contour, with
                    // nearest-neighbour interpolation. A new handle is built for each rectangle
                    // and closed right after MeasurePos.
                    hv_MsrHandle_Measure.Dispose();
                    using (new HDevDisposeHelper())
                    {
                        HOperatorSet.GenMeasureRectangle2(hv_Row, hv_Column, hv_Phi, hv_DetectHeight / 2,
                            hv_DetectWidth_COPY_INP_TMP / 2, hv_Width, hv_Height, "nearest_neighbor",
                            out hv_MsrHandle_Measure);
                    }
                    //* Edge direction depending on transition
                    if ((int)(new HTuple(hv_Transition_COPY_INP_TMP.TupleEqual("negative"))) != 0)
                    {
                        hv_Transition_COPY_INP_TMP.Dispose();
                        hv_Transition_COPY_INP_TMP = "negative";
                    }
                    else if ((int)(new HTuple(hv_Transition_COPY_INP_TMP.TupleEqual("positive"))) != 0)
                    {
                        hv_Transition_COPY_INP_TMP.Dispose();
                        hv_Transition_COPY_INP_TMP = "positive";
                    }
                    else
                    {
                        hv_Transition_COPY_INP_TMP.Dispose();
                        hv_Transition_COPY_INP_TMP = "all";
                    }
                    //* Select nth edge
                    if ((int)(new HTuple(hv_Select_COPY_INP_TMP.TupleEqual("first"))) != 0)
                    {
                        hv_Select_COPY_INP_TMP.Dispose();
                        hv_Select_COPY_INP_TMP = "first";
                    }
                    else if ((int)(new HTuple(hv_Select_COPY_INP_TMP.TupleEqual("last"))) != 0)
                    {
                        hv_Select_COPY_INP_TMP.Dispose();
                        hv_Select_COPY_INP_TMP = "last";
                    }
                    else
                    {
                        hv_Select_COPY_INP_TMP.Dispose();
                        hv_Select_COPY_INP_TMP = "all";
                    }
                    //* edge detection
                    hv_RowEdge.Dispose(); hv_ColumnEdge.Dispose(); hv_Amplitude.Dispose(); hv_Distance.Dispose();
                    // MeasurePos smooths the profile with a Gaussian of Sigma and returns the
                    // edges whose amplitude magnitude reaches Threshold, filtered by Transition
                    // and Select. The amplitudes are signed by edge polarity.
                    HOperatorSet.MeasurePos(ho_Image, hv_MsrHandle_Measure, hv_Sigma, hv_Threshold,
                        hv_Transition_COPY_INP_TMP, hv_Select_COPY_INP_TMP, out hv_RowEdge, out hv_ColumnEdge,
                        out hv_Amplitude, out hv_Distance);
                    HOperatorSet.CloseMeasure(hv_MsrHandle_Measure);
                    //* merge edges
                    hv_RowMax.Dispose();
                    // Reset for each rectangle, so the strongest edge of an earlier rectangle
                    // cannot carry over into this one.
                    hv_RowMax = 0;
                    hv_ColumnMax.Dispose();
                    hv_ColumnMax = 0;
                    hv_AmplitudeMax.Dispose();
                    hv_AmplitudeMax = 0;
                    hv_EdgeCount.Dispose();
                    HOperatorSet.TupleLength(hv_RowEdge, out hv_EdgeCount);
                    // A rectangle with no edge adds nothing to the point results, although its
                    // contour stays in Regions.
                    if ((int)(new HTuple(hv_EdgeCount.TupleLess(1))) != 0)
                    {
                        continue;
                    }
                    //*  get edge with maximum amplitude within rake
                    HTuple end_val2 = hv_EdgeCount - 1;
                    HTuple step_val2 = 1;
                    for (hv_EdgeIndex = 0; hv_EdgeIndex.Continue(end_val2, step_val2); hv_EdgeIndex = hv_EdgeIndex.TupleAdd(step_val2))
                    {
                        // The comparison is strictly greater, so among equal magnitudes the
                        // earliest edge wins. Example: for amplitudes −40, 25, 40 the first edge
                        // is kept (|−40| = 40), and the third only ties it.
                        if ((int)(new HTuple(hv_Amplitude.TupleSelect(hv_EdgeIndex).TupleAbs().TupleGreater(
                            hv_AmplitudeMax))) != 0)
                        {
                            hv_AmplitudeMax.Dispose();
                            using (new HDevDisposeHelper())
                            {
                                hv_AmplitudeMax = hv_Amplitude.TupleSelect(hv_EdgeIndex).TupleAbs();
                            }
                            hv_RowMax.Dispose();
                            using (new HDevDisposeHelper())
                            {
                                hv_RowMax = hv_RowEdge.TupleSelect(hv_EdgeIndex);
                            }
                            hv_ColumnMax.Dispose();
                            using (new HDevDisposeHelper())
                            {
                                hv_ColumnMax = hv_ColumnEdge.TupleSelect(hv_EdgeIndex);
                            }
                        }
                    }
                    // An edge of zero amplitude never beats the starting 0, so if every edge here
                    // has amplitude 0, no point is appended for this rectangle.
                    if ((int)(new HTuple(hv_AmplitudeMax.TupleGreater(0))) != 0)
                    {
                        using (new HDevDisposeHelper())
                        {
                            HTuple ExpTmpOutVar_0;
                            // Row and column are appended together under the same condition, so
                            // the two result tuples always have equal length and pair up index by
                            // index.
                            HOperatorSet.TupleConcat(hv_ResultRow, hv_RowMax, out ExpTmpOutVar_0);
                            hv_ResultRow.Dispose();
                            hv_ResultRow = ExpTmpOutVar_0;
                        }
                        using (new HDevDisposeHelper())
                        {
                            HTuple ExpTmpOutVar_0;
                            HOperatorSet.TupleConcat(hv_ResultColumn, hv_ColumnMax, out ExpTmpOutVar_0);
                            hv_ResultColumn.Dispose();
                            hv_ResultColumn = ExpTmpOutVar_0;
                        }
                    }
                }
                // Success path: every local object and tuple is released. Regions, ResultRow and
                // ResultColumn are left for the caller to own.
                ho_Rectangle.Dispose();
                ho_MeasureContours.Dispose();
                ho_EmptyRegion.Dispose();

                hv_MsrHandle_Measure.Dispose();
                hv_Width.Dispose();
                hv_Height.Dispose();
                hv_Row.Dispose();
                hv_Column.Dispose();
                hv_Phi.Dispose();
                hv_DetectWidth_COPY_INP_TMP.Dispose();
                hv_Select_COPY_INP_TMP.Dispose();
                hv_Transition_COPY_INP_TMP.Dispose();
                hv_Index.Dispose();
                hv_Dist.Dispose();
                hv_RowL1.Dispose();
                hv_RowL2.Dispose();
                hv_ColumnL1.Dispose();
                hv_ColumnL2.Dispose();
                hv_RowEdge.Dispose();
                hv_ColumnEdge.Dispose();
                hv_EdgeCount.Dispose();
                hv_Amplitude.Dispose();
                hv_Distance.Dispose();
                hv_AmplitudeMax.Dispose();
                hv_RowMax.Dispose();
                hv_ColumnMax.Dispose();
                hv_EdgeIndex.Dispose();

                return;
            }
            catch (HalconException HDevExpDefaultException)
            {
                // On a HALCON error the same locals are released, then the exception is rethrown
                // to the caller unchanged.
                ho_Rectangle.Dispose();
                ho_MeasureContours.Dispose();
                ho_EmptyRegion.Dispose();

                hv_MsrHandle_Measure.Dispose();
                hv_Width.Dispose();
                hv_Height.Dispose();
                hv_Row.Dispose();
                hv_Column.Dispose();
                hv_Phi.Dispose();
                hv_DetectWidth_COPY_INP_TMP.Dispose();
                hv_Select_COPY_INP_TMP.Dispose();
                hv_Transition_COPY_INP_TMP.Dispose();
                hv_Index.Dispose();
                hv_Dist.Dispose();
                hv_RowL1.Dispose();
                hv_RowL2.Dispose();
                hv_ColumnL1.Dispose();
                hv_ColumnL2.Dispose();
                hv_RowEdge.Dispose();
                hv_ColumnEdge.Dispose();
                hv_EdgeCount.Dispose();
                hv_Amplitude.Dispose();
                hv_Distance.Dispose();
                hv_AmplitudeMax.Dispose();
                hv_RowMax.Dispose();
                hv_ColumnMax.Dispose();
                hv_EdgeIndex.Dispose();

                throw HDevExpDefaultException;
            }
        }


        /// <summary>
        /// Generate the measurement rectangles of a rake
        /// </summary>
        public static void GetRakeRegions(HObject ho_Image, out HObject ho_Regions,
   HTuple hv_Elements, HTuple hv_DetectHeight, HTuple hv_DetectWidth, HTuple hv_Sigma,
   HTuple hv_Threshold, HTuple hv_Transition, HTuple hv_Select, HTuple hv_Row1,
   HTuple hv_Column1, HTuple hv_Row2, HTuple hv_Column2, out HTuple hv_ResultRow,
   out HTuple hv_ResultColumn)
        {
            // Local iconic variables 

            HObject ho_Rectangle = null, ho_MeasureContours = null;
            HObject ho_EmptyRegion = null, ho_ResultRegion = null;

            // Local control variables 

            HTuple hv_MsrHandle_Measure = new HTuple(), hv_Width = new HTuple();
            HTuple hv_Height = new HTuple(), hv_Row = new HTuple();
            HTuple hv_Column = new HTuple(), hv_Phi = new HTuple();
            // Working copies, as in Rake. Here only DetectWidth's copy is reassigned, and only by
            // the single-element case.
            HTuple hv_DetectWidth_COPY_INP_TMP = new HTuple(hv_DetectWidth);
            HTuple hv_Select_COPY_INP_TMP = new HTuple(hv_Select);
            HTuple hv_Transition_COPY_INP_TMP = new HTuple(hv_Transition);
            HTuple hv_Index = new HTuple(), hv_Dist = new HTuple();
            HTuple hv_RowL1 = new HTuple(), hv_RowL2 = new HTuple();
            HTuple hv_ColumnL1 = new HTuple(), hv_ColumnL2 = new HTuple();
            HTuple hv_RowEdge = new HTuple(), hv_ColumnEdge = new HTuple();
            HTuple hv_EdgeCount = new HTuple(), hv_Amplitude = new HTuple();
            HTuple hv_Distance = new HTuple(), hv_AmplitudeMax = new HTuple();
            HTuple hv_RowMax = new HTuple(), hv_ColumnMax = new HTuple();
            // Initialize local and output iconic variables 

            HOperatorSet.GenEmptyObj(out ho_Regions);
            HOperatorSet.GenEmptyObj(out ho_Rectangle);
            HOperatorSet.GenEmptyObj(out ho_MeasureContours);
            HOperatorSet.GenEmptyObj(out ho_EmptyRegion);
            HOperatorSet.GenEmptyObj(out ho_ResultRegion);
            hv_ResultRow = new HTuple();
            hv_ResultColumn = new HTuple();

            try
            {
                hv_Select_COPY_INP_TMP.Dispose();
                hv_Select_COPY_INP_TMP = new HTuple(hv_Select);
                hv_Transition_COPY_INP_TMP.Dispose();
                hv_Transition_COPY_INP_TMP = new HTuple(hv_Transition);
                // Unlike Rake, the image size is never read. There is no centre check, so
                // rectangles whose centres lie outside the image are still generated.
                hv_Width.Dispose(); hv_Height.Dispose();
                ho_Regions.Dispose();
                HOperatorSet.GenEmptyObj(out ho_Regions);
                hv_ResultRow.Dispose();
                hv_ResultRow = new HTuple();
                hv_ResultColumn.Dispose();
                hv_ResultColumn = new HTuple();
                //****highlight gen regions****
                HOperatorSet.ConcatObj(ho_Regions, ho_EmptyRegion, out ho_ResultRegion);
                ho_Regions.Dispose();
                ho_Regions = ho_ResultRegion;
                hv_Phi.Dispose();
                // The same angle as in Rake: Phi is the segment direction plus 90°, which puts
                // each rectangle's main axis across the segment.
                HOperatorSet.AngleLx(hv_Row1, hv_Column1, hv_Row2, hv_Column2, out hv_Phi);
                using (new HDevDisposeHelper())
                {
                    HTuple ExpTmpLocalVar_Phi = hv_Phi + new HTuple(90).TupleRad();
                    hv_Phi.Dispose();
                    hv_Phi = ExpTmpLocalVar_Phi;
                }
                //* Generate the regions of the measurement rakes
                HTuple end_val = hv_Elements;
                HTuple step_val = 1;
                // Index runs from 1 to Elements inclusive. Elements of 0 or less leaves Regions
                // empty.
                for (hv_Index = 1; hv_Index.Continue(
                    end_val, step_val); hv_Index = hv_Index.TupleAdd(step_val))
                {
                    // A single element is centred at the midpoint, with the full segment length as
                    // its width. Example: (0,0) to (0,200) gives centre (0,100) and half-width
                    // 100.
                    if ((int)(new HTuple(hv_Elements.TupleEqual(1))) != 0)
                    {
                        hv_Row.Dispose();
                        using (new HDevDisposeHelper())
                        {
                            hv_Row = (hv_Row1 + hv_Row2) * 0.5;
                        }
                        hv_Column.Dispose();
                        using (new HDevDisposeHelper())
                        {
                            hv_Column = (hv_Column1 + hv_Column2) * 0.5;
                        }
                        hv_Dist.Dispose();
                        HOperatorSet.DistancePp(hv_Row1, hv_Column1, hv_Row2, hv_Column2, out hv_Dist);
                        hv_DetectWidth_COPY_INP_TMP.Dispose();
                        hv_DetectWidth_COPY_INP_TMP = new HTuple(hv_Dist);
                        ho_Rectangle.Dispose();
                        using (new HDevDisposeHelper())
                        {
                            HOperatorSet.GenRectangle2ContourXld(out ho_Rectangle, hv_Row, hv_Column,
                                hv_Phi, hv_DetectHeight / 2, hv_Dist / 2);
                        }
                      
                    }
                    else
                    {
                        hv_Row.Dispose();
                        using (new HDevDisposeHelper())
                        {
                            // The same spacing as Rake. Elements = 5 on rows 0..100 gives rows 0,
                            // 25, 50, 75 and 100.
                            hv_Row = hv_Row1 + (((hv_Row2 - hv_Row1)) * (hv_Index - 1)) / (hv_Elements - 1);
                        }
                        hv_Column.Dispose();
                        using (new HDevDisposeHelper())
                        {
                            hv_Column = hv_Column1 + (((hv_Column2 - hv_Column1)) * (hv_Index - 1)) / (hv_Elements - 1);
                        }
                        ho_Rectangle.Dispose();
                        using (new HDevDisposeHelper())
                        {
                            HOperatorSet.GenRectangle2ContourXld(out ho_Rectangle, hv_Row, hv_Column,
                                hv_Phi, hv_DetectHeight / 2, hv_DetectWidth_COPY_INP_TMP / 2);
                        }
                    }
                    // One contour is appended per Index in loop order, so on success Regions ends
                    // with exactly Elements contours when Elements is at least 1.
                    HOperatorSet.ConcatObj(ho_Regions, ho_Rectangle, out ho_ResultRegion);
                    ho_Regions.Dispose();
                    ho_Regions = ho_ResultRegion;
              
                    hv_RowMax.Dispose();
                    hv_RowMax = 0;
                    hv_ColumnMax.Dispose();
                    hv_ColumnMax = 0;
                    hv_AmplitudeMax.Dispose();
                    hv_AmplitudeMax = 0;
                }
                // Releases the locals. The result tuples were reset at the start and are returned
                // empty.
                ho_Rectangle.Dispose();
                ho_MeasureContours.Dispose();
                ho_EmptyRegion.Dispose();

                hv_MsrHandle_Measure.Dispose();
                hv_Width.Dispose();
                hv_Height.Dispose();
                hv_Row.Dispose();
                hv_Column.Dispose();
                hv_Phi.Dispose();
                hv_DetectWidth_COPY_INP_TMP.Dispose();
                hv_Select_COPY_INP_TMP.Dispose();
                hv_Transition_COPY_INP_TMP.Dispose();
                hv_Index.Dispose();
                hv_Dist.Dispose();
                hv_RowL1.Dispose();
                hv_RowL2.Dispose();
                hv_ColumnL1.Dispose();
                hv_ColumnL2.Dispose();
                hv_RowEdge.Dispose();
                hv_ColumnEdge.Dispose();
                hv_EdgeCount.Dispose();
                hv_Amplitude.Dispose();
                hv_Distance.Dispose();
                hv_AmplitudeMax.Dispose();
                hv_RowMax.Dispose();
                hv_ColumnMax.Dispose();

                return;
            }
            catch (HalconException HDevExpDefaultException)
            {
                // On a HALCON error the locals are released and the exception is rethrown
                // unchanged.
                ho_Rectangle.Dispose();
                ho_MeasureContours.Dispose();
                ho_EmptyRegion.Dispose();

                hv_MsrHandle_Measure.Dispose();
                hv_Width.Dispose();
                hv_Height.Dispose();
                hv_Row.Dispose();
                hv_Column.Dispose();
                hv_Phi.Dispose();
                hv_DetectWidth_COPY_INP_TMP.Dispose();
                hv_Select_COPY_INP_TMP.Dispose();
                hv_Transition_COPY_INP_TMP.Dispose();
                hv_Index.Dispose();
                hv_Dist.Dispose();
                hv_RowL1.Dispose();
                hv_RowL2.Dispose();
                hv_ColumnL1.Dispose();
                hv_ColumnL2.Dispose();
                hv_RowEdge.Dispose();
                hv_ColumnEdge.Dispose();
                hv_EdgeCount.Dispose();
                hv_Amplitude.Dispose();
                hv_Distance.Dispose();
                hv_AmplitudeMax.Dispose();
                hv_RowMax.Dispose();
                hv_ColumnMax.Dispose();

                throw HDevExpDefaultException;
            }
        }

    }
}
