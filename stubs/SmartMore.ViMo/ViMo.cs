// Stand-in for SmartMore ViMo (AI inference SDK): a "model" is any existing file; its one
// segmentation module labels the pixels above the Otsu threshold of the grey image as class "1"
// and reports each connected region of them.
using OpenCvSharp;
using SmartMore.ViMo.Inference;
using SmartMore.ViMo.Inference.Models;

namespace SmartMore.ViMo.Inference
{
    public class ModuleInfo
    {
        public string Id;
        public string[] Features;
    }
}

namespace SmartMore.ViMo.Inference.Models
{
    public class SegRegionInfo
    {
        public int Id, Area;
        public string Label;
        public float ShortSide, LongSide, MeanScore;
        public Rect BoundingRect;
        public Point2f[] OuterContour = new Point2f[0];
    }
}

namespace SmartMore.ViMo
{
    public class Solution : IDisposable
    {
        public ModuleInfo[] ModuleInfoList { get; private set; } = new ModuleInfo[0];

        public void LoadFromFile(ref string path)
        {
            if (!File.Exists(path)) throw new FileNotFoundException("model file not found", path);
            ModuleInfoList = new[] { new ModuleInfo { Id = "0", Features = new[] { "1" } } };
        }

        public T CreateModule<T>(ref string moduleId, bool useGpu, int deviceId, int batchSize) where T : class
        {
            string id = moduleId;
            if (!ModuleInfoList.Any(m => m.Id == id)) throw new ArgumentException("no module " + moduleId);
            if (useGpu) throw new NotSupportedException("no GPU");
            return new SegmentationModule() as T ?? throw new NotSupportedException(typeof(T).Name);
        }

        public void Dispose() => ModuleInfoList = new ModuleInfo[0];
    }

    [Flags]
    public enum SegRegionInfoFlag { None = 0, OuterContour = 1, ShortSide = 2, LongSide = 4, MeanScore = 8 }

    public struct SegmentationParams
    {
        public bool WithMask, WithRegionInfo;
        public SegRegionInfoFlag RegionInfoFlag;
    }

    public class Request
    {
        public Mat ImageData, MaskData;
        public Request(Mat imageData, Mat maskData) { ImageData = imageData; MaskData = maskData; }
    }

    public class SegmentationResponse
    {
        public Mat LabelMap;
        public SegRegionInfo[] RegionInfos = new SegRegionInfo[0];
    }

    public interface ISegmentationModule : IDisposable
    {
        SegmentationParams Params { get; set; }
        void Run(ref Request request, ref SegmentationResponse response);
    }

    class SegmentationModule : ISegmentationModule
    {
        public SegmentationParams Params { get; set; } = new SegmentationParams { WithMask = true, WithRegionInfo = true };

        public void Run(ref Request request, ref SegmentationResponse response)
        {
            Mat image = request?.ImageData;
            if (image == null || image.Empty()) throw new ArgumentException("empty image");
            var flags = Params.RegionInfoFlag;
            response = new SegmentationResponse();
            using (var grey = new Mat())
            using (var bin = new Mat())
            using (var labels = new Mat())
            using (var stats = new Mat())
            using (var centroids = new Mat())
            {
                if (image.Channels() == 1) image.CopyTo(grey);
                else Cv2.CvtColor(image, grey, image.Channels() == 4 ? ColorConversionCodes.BGRA2GRAY : ColorConversionCodes.BGR2GRAY);
                double t = Cv2.Threshold(grey, bin, 0, 1, ThresholdTypes.Binary | ThresholdTypes.Otsu);
                if (request.MaskData != null) Cv2.BitwiseAnd(bin, request.MaskData, bin);
                if (Params.WithMask) response.LabelMap = bin.Clone();
                if (!Params.WithRegionInfo) return;
                int n = Cv2.ConnectedComponentsWithStats(bin, labels, stats, centroids, PixelConnectivity.Connectivity8, MatType.CV_32S);
                var infos = new List<SegRegionInfo>();
                for (int i = 1; i < n; i++)
                    using (var region = new Mat())
                    {
                        Cv2.Compare(labels, i, region, CmpTypes.EQ);
                        Cv2.FindContours(region, out Point[][] contours, out _, RetrievalModes.External, ContourApproximationModes.ApproxNone);
                        var contour = contours.OrderByDescending(c => c.Length).First();
                        var box = Cv2.MinAreaRect(contour);
                        // score: how far the region's mean grey lies above the threshold, 0..1
                        double score = (Cv2.Mean(grey, region).Val0 - t) / Math.Max(1, 255 - t);
                        infos.Add(new SegRegionInfo
                        {
                            Id = 1,
                            Label = "1",
                            Area = stats.At<int>(i, (int)ConnectedComponentsTypes.Area),
                            BoundingRect = new Rect(stats.At<int>(i, 0), stats.At<int>(i, 1), stats.At<int>(i, 2), stats.At<int>(i, 3)),
                            OuterContour = flags.HasFlag(SegRegionInfoFlag.OuterContour) ? contour.Select(p => new Point2f(p.X, p.Y)).ToArray() : new Point2f[0],
                            LongSide = flags.HasFlag(SegRegionInfoFlag.LongSide) ? Math.Max(box.Size.Width, box.Size.Height) : 0,
                            ShortSide = flags.HasFlag(SegRegionInfoFlag.ShortSide) ? Math.Min(box.Size.Width, box.Size.Height) : 0,
                            MeanScore = flags.HasFlag(SegRegionInfoFlag.MeanScore) ? (float)score : 0,
                        });
                    }
                response.RegionInfos = infos.ToArray();
            }
        }

        public void Dispose() { }
    }
}
