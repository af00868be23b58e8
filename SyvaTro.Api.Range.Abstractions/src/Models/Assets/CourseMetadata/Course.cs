/*
 * Course metadata: name, tee and target coordinates, one splash view and arrays of launch, side,
 * top and landing views, plus named height offsets.
 */
namespace SyvaTro.Api.Range.Abstractions.Models.Assets.CourseMetadata
{
    public class Course
    {
        public string Name { get; set; }

        public double[] Tee { get; set; }

        public double[] Target { get; set; }

        public View Splash { get; set; }

        public View[] Launch { get; set; }

        public View[] Side { get; set; }

        public View[] Top { get; set; }

        public View[] Landing { get; set; }

        public Offset[] Heights { get; set; }
    }
}
