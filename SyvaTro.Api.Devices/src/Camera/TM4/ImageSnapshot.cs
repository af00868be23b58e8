/*
 * Pairs JPEG bytes with their image metadata, both held in readonly fields; the array reference is
 * stored as given, so later changes by the caller show through.
 */
namespace SyvaTro.Api.Devices.Camera.TM4
{
    public class ImageSnapshot
    {
        private readonly byte[] _jpegData;
        private readonly ImageMetadata _metadata;

        public ImageSnapshot(byte[] jpegData, ImageMetadata metadata)
        {
            _jpegData = jpegData;
            _metadata = metadata;
        }

        public byte[] JpegData => _jpegData;
        public ImageMetadata Metadata => _metadata;
    }
}
