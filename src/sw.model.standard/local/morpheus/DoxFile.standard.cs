/*
 * A file's name and bytes, with room for those bytes as Base64.
 */
namespace com.galnotia.sw.model.local.morpheus
{
    public class DoxFile
    {
        public string FileName { get; set; }

        public byte[] Data { get; set; }

        public string Data64 { get; set; }
    }

}
