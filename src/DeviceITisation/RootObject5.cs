/*
 * JSON shape of the fallback reply in GetBomAndOdf, which reads only BOM and ODF.
 */
namespace DeviceITisation
{
    public class RootObject5
    {
        public string ODF { get; set; }
        public string BOM { get; set; }
        public string SCREEN { get; set; }
        public string SHIPPING { get; set; }
        public string SIZE { get; set; }
        public string Model { get; set; }

    }
}
