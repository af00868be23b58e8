/*
 * Event data that carries a tracker event id and an array of file strings, which is returned as
 * passed.
 */
namespace SyvaTro.Api.Devices
{
    public class MeasurementFilesEventArgs : TrackerEventArgs
    {
        private readonly string[] _files;

        public MeasurementFilesEventArgs(string id, string[] files)
            : base(id)
        {
            _files = files;
        }

        public string[] Files
        {
            get { return _files; }
        }
    }
}
