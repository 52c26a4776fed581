/*
 * Plain serializable holder for four segmentation thresholds: one integer area value and three
 * doubles.
 */
using System;

namespace DaldaRel.Alogrithms.BigModel.Segment
{
    [Serializable]
    public class SegmentParam
    {
        public int AreaThreshold;
        public double LongSideThreshold;
        public double ShortSideThreshold;
        public double ClassesScoreThreshold;
    }
}
