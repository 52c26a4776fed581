/*
 * Keeps a set of HTuple values in public static fields that the whole partial class shares, with a
 * get/set pair for each. Each getter returns the stored reference itself, so every caller sees and
 * shares the same tuple. Each setter takes ownership of the tuple passed in: it disposes whatever
 * was stored before and keeps the new one, unless the same reference is passed again, in which
 * case nothing changes. Assigning a field directly skips this disposal step.
 */
using HalconDotNet;

namespace DaldaRel.Alogrithms.Halcon
{
    public partial class HDevelopExport
    {
        // Global variables
        public static HTuple gIsSinglePose;
        /// <summary>
        /// Like the other fields here, this starts as null until a setter or a direct assignment
        /// stores a tuple, so a getter called before that returns null.
        /// </summary>
        public static HTuple gTerminationButtonLabel;
        public static HTuple gInfoDecor;
        public static HTuple gInfoPos;
        public static HTuple gTitlePos;
        public static HTuple gTitleDecor;
        public static HTuple gAlphaDeselected;
        public static HTuple gDispObjOffset;
        public static HTuple gLabelsDecor;
        public static HTuple gUsesOpenGL;

        // Access methods for all global variables.

        public static HTuple ExpGetGlobalVar_gIsSinglePose()
        {
            // Returns the stored instance rather than a copy, so disposing the result leaves the
            // field holding a disposed tuple until a setter replaces it.
            return gIsSinglePose;
        }

        /// <summary>
        /// After this call the field owns val, and a later call with a different tuple disposes it,
        /// so callers should stop using val once it has been replaced.
        /// </summary>
        public static void ExpSetGlobalVar_gIsSinglePose(HTuple val)
        {
            // Without this reference check, setting the same tuple twice would dispose it and then
            // keep it, leaving the field pointing at a disposed object.
            if (!ReferenceEquals(gIsSinglePose, val))
            {
                // The null-conditional call covers the first assignment, when nothing is stored
                // yet.
                gIsSinglePose?.Dispose();
                gIsSinglePose = val;
            }
        }

        public static HTuple ExpGetGlobalVar_gTerminationButtonLabel()
        {
            return gTerminationButtonLabel;
        }

        public static void ExpSetGlobalVar_gTerminationButtonLabel(HTuple val)
        {
            if (!ReferenceEquals(gTerminationButtonLabel, val))
            {
                gTerminationButtonLabel?.Dispose();
                gTerminationButtonLabel = val;
            }
        }

        public static HTuple ExpGetGlobalVar_gInfoDecor()
        {
            return gInfoDecor;
        }

        public static void ExpSetGlobalVar_gInfoDecor(HTuple val)
        {
            if (!ReferenceEquals(gInfoDecor, val))
            {
                gInfoDecor?.Dispose();
                gInfoDecor = val;
            }
        }

        public static HTuple ExpGetGlobalVar_gInfoPos()
        {
            return gInfoPos;
        }

        public static void ExpSetGlobalVar_gInfoPos(HTuple val)
        {
            if (!ReferenceEquals(gInfoPos, val))
            {
                gInfoPos?.Dispose();
                gInfoPos = val;
            }
        }

        public static HTuple ExpGetGlobalVar_gTitlePos()
        {
            return gTitlePos;
        }

        public static void ExpSetGlobalVar_gTitlePos(HTuple val)
        {
            if (!ReferenceEquals(gTitlePos, val))
            {
                gTitlePos?.Dispose();
                gTitlePos = val;
            }
        }

        public static HTuple ExpGetGlobalVar_gTitleDecor()
        {
            return gTitleDecor;
        }

        public static void ExpSetGlobalVar_gTitleDecor(HTuple val)
        {
            if (!ReferenceEquals(gTitleDecor, val))
            {
                gTitleDecor?.Dispose();
                gTitleDecor = val;
            }
        }

        public static HTuple ExpGetGlobalVar_gAlphaDeselected()
        {
            return gAlphaDeselected;
        }

        public static void ExpSetGlobalVar_gAlphaDeselected(HTuple val)
        {
            if (!ReferenceEquals(gAlphaDeselected, val))
            {
                gAlphaDeselected?.Dispose();
                gAlphaDeselected = val;
            }
        }

        public static HTuple ExpGetGlobalVar_gDispObjOffset()
        {
            return gDispObjOffset;
        }

        public static void ExpSetGlobalVar_gDispObjOffset(HTuple val)
        {
            if (!ReferenceEquals(gDispObjOffset, val))
            {
                gDispObjOffset?.Dispose();
                gDispObjOffset = val;
            }
        }

        public static HTuple ExpGetGlobalVar_gLabelsDecor()
        {
            return gLabelsDecor;
        }

        public static void ExpSetGlobalVar_gLabelsDecor(HTuple val)
        {
            if (!ReferenceEquals(gLabelsDecor, val))
            {
                gLabelsDecor?.Dispose();
                gLabelsDecor = val;
            }
        }

        public static HTuple ExpGetGlobalVar_gUsesOpenGL()
        {
            return gUsesOpenGL;
        }

        /// <summary>
        /// Passing null disposes the current tuple and clears the field, because null differs from
        /// any stored reference; if both are null, the check finds them equal and nothing happens.
        /// </summary>
        public static void ExpSetGlobalVar_gUsesOpenGL(HTuple val)
        {
            if (!ReferenceEquals(gUsesOpenGL, val))
            {
                gUsesOpenGL?.Dispose();
                gUsesOpenGL = val;
            }
        }

    }
}
