/*
 * Holds an item number as a settable string, nothing more.
 */
namespace VelriDor
{
    public class ImageObject
    {
        public ImageObject()
        {
        }

        public string ItemNo { get; set; }
    }
}
