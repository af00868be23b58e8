/*
 * Plain data classes that describe a course: tee and target positions, a splash view, arrays of
 * launch, side, top, landing and hit area views, and named height offsets. Each view pairs an
 * image with a camera and with tags that tie it to a bay, target, hit area, angle or resolution.
 * Launch and landing views add a site location, and hit areas add the vertices of their outline.
 */
namespace SyvaTro.DrivingRangeApp.Models.Courses
{
    public class Course
    {
        public string Name { get; set; }
        public System.Numerics.Vector3 Tee { get; set; }
        public System.Numerics.Vector3 Target { get; set; }
        public View Splash { get; set; }
        public Launch[] Launch { get; set; }
        public View[] Side { get; set; }
        public View[] Top { get; set; }
        public Landing[] Landing { get; set; }
        /// <summary>
        /// CourseMetaData reads the entries with ids "Transform" and "ReferencePointGround" from
        /// this array.
        /// </summary>
        public Offset[] Heights { get; set; }
        public HitArea[] HitAreas { get; set; }
    }
    
    public class View
    {
        public string Name { get; set; }
        public Image Image { get; set; }
        public Camera Camera { get; set; }
        public Tags Tags { get; set; }
        public string Type { get; set; }
        public float Height { get; set; }

        public override string ToString()
        {
            return string.Format("Name:{0} Image:{1} Position:{2} Look: {3} FOV: {4}", Name, Image.Uri, Camera.Position, Camera.LookAt, Camera.FieldOfView);
        }
    }

    public class Camera
    {

        public System.Numerics.Vector3 Position { get; set; }
        public System.Numerics.Vector3 LookAt { get; set; }
        public float FieldOfView { get; set; }
        public float Roll { get; set; }


    }

    public class Image
    {
        public string Uri { get; set; }
        public int Width { get; set; }
        public int Height { get; set; }

        /// <summary>
        /// For a URI starting with "http", only the last segment of its path is kept: a URI whose
        /// path ends in /images/view1.jpg gives view1.jpg, and any query string is dropped because
        /// LocalPath excludes it. Any other value, including null, is returned unchanged.
        /// </summary>
        public string FileName =>
           (Uri?.StartsWith("http") ?? false) ? System.IO.Path.GetFileName(new System.Uri(Uri).LocalPath) : Uri;
    }

    public class Tags
    {
        public string BayId { get; set; }
        public string BayName { get; set; }
        public string TargetId { get; set; }
        public string TargetName { get; set; }
        public string HitAreaId { get; set; }
        public string HitAreaName { get; set; }
        public string Angle { get; set; }
        public string ResolutionId { get; set; }
        public string Type { get; set; }
    }

    public class Offset
    {
        public string Id { get; set; }
        public string Name { get; set; }
        public float Height { get; set; }
    }

    public class HitArea: View
    {
        public System.Numerics.Vector3[] Vertices { get; set; }
    }
    public class Launch : View
    {
        public System.Numerics.Vector3 SiteLocation { get; set; }
    }
    public class Landing : View
    {
        public System.Numerics.Vector3 SiteLocation { get; set; }
    }
}
