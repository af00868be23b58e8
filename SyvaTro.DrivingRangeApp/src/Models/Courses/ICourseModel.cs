using SyvaTro.Api.Range.Abstractions.Models;
using SyvaTro.DrivingRangeApp.Skia.Interfaces;

namespace SyvaTro.DrivingRangeApp.Models.Courses
{
    /// <summary>
    /// A course drawing and the target selected on it.
    /// </summary>
    public interface ICourseModel
    {
        ICourseRendering Rendering { get; }

        Target SelectedTarget { get; set; }
    }
}
