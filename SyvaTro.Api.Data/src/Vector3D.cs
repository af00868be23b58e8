namespace SyvaTro.Api.Data
{
    /// <summary>
    /// A point or direction as three plain numbers; the unit is the one the owning value states.
    /// </summary>
    public struct Vector3D
    {
        public Vector3D(double x, double y, double z)
        {
            this.X = x;
            this.Y = y;
            this.Z = z;
        }

        public double X { get; set; }

        public double Y { get; set; }

        public double Z { get; set; }
    }
}
