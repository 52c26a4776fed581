/*
 * JSON shape GetBomAndOdf parses; it reads only ODF and ProductCode.
 */
namespace DeviceITisation
{
    public class GetTVInfo
    {

        public string ODF { get; set; }
        public string ProductName { get; set; }

        public string ProductCode { get; set; }
    }
}
