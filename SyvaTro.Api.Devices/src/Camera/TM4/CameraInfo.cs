/*
 * Identity strings a camera reports: manufacturer, model, software, service id, name and
 * description.
 */
namespace SyvaTro.Api.Devices.Camera.TM4
{
    public class CameraInfo
    {
        public string Manufacturer { get; set; }
        public string Model { get; set; }
        public string Software { get; set; }
        public string ServiceId { get; set; }
        public string Name { get; set; }
        public string Description { get; set; }
    }
}
