namespace SyvaTro.DrivingRangeApp.Models
{
    /// <summary>
    /// One shot value shown in tiles and tables, named by its format info key.
    /// </summary>
    public class TMParameter
    {
        public TMParameter(int id, string formatInfo, bool isVisible)
        {
            ID = id;
            FormatInfo = formatInfo;
            IsVisible = isVisible;
        }

        public int ID { get; }

        public string FormatInfo { get; }

        public bool IsVisible { get; }
    }
}
