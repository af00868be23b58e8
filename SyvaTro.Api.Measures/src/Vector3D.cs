/*
 * Holds a three-component vector whose components are measures of one quantity in one unit, with
 * component-wise arithmetic, scaling and equality. Serialization goes through Vector3DConverter,
 * and the marked constructor is the one Newtonsoft uses to build a vector from JSON.
 */
using Newtonsoft.Json;
using System;
using SyvaTro.Api.Measures.JsonConverters;

namespace SyvaTro.Api.Measures
{
    [JsonConverter(typeof(Vector3DConverter))]
    public struct Vector3D<TQuantity, TUnit> : IEquatable<Vector3D<TQuantity, TUnit>> where TQuantity : Units.IQuantity where TUnit : Units.Unit<TQuantity>, new()
    {
        /// <summary>
        /// The default struct, so each component is the default measure.
        /// </summary>
        public static readonly Vector3D<TQuantity, TUnit> Zero = default(Vector3D<TQuantity, TUnit>);

        /// <summary>
        /// Each component is the number 1 cast to a measure in TUnit.
        /// </summary>
        public static readonly Vector3D<TQuantity, TUnit> One = new Vector3D<TQuantity, TUnit>((Measure<TQuantity, TUnit>)1d, (Measure<TQuantity, TUnit>)1d, (Measure<TQuantity, TUnit>)1d);

        public Measure<TQuantity, TUnit> X { get; set; }

        public Measure<TQuantity, TUnit> Y { get; set; }

        public Measure<TQuantity, TUnit> Z { get; set; }

        [JsonConstructor]
        public Vector3D(Measure<TQuantity, TUnit> x, Measure<TQuantity, TUnit> y, Measure<TQuantity, TUnit> z)
        {
            X = x;
            Y = y;
            Z = z;
        }

        public bool Equals(Vector3D<TQuantity, TUnit> other)
        {
            // Components are compared with the measure's == operator, the same test the ==
            // operator below uses.
            return this.X == other.X && this.Y == other.Y && this.Z == other.Z;
        }

        public override string ToString()
        {
            // Prints the raw component values and the unit type's name, for example "(1 2 3)
            // Centimeters".
            return string.Format("({0} {1} {2}) {3}", this.X.Value, this.Y.Value, this.Z.Value, typeof(TUnit).Name);
        }

        public Measure<TQuantity, TUnit> Length()
        {
            // The Euclidean norm is computed on the raw values in TUnit and cast back, so the
            // result is in the same unit; for (3, 4, 0) it is 5.
            return (Measure<TQuantity, TUnit>)Math.Sqrt(this.X.Value * this.X.Value + this.Y.Value * this.Y.Value + this.Z.Value * this.Z.Value);
        }

        #region Operators

        public static Vector3D<TQuantity, TUnit> operator +(Vector3D<TQuantity, TUnit> a, Vector3D<TQuantity, TUnit> b)
        {
            return new Vector3D<TQuantity, TUnit>(a.X + b.X, a.Y + b.Y, a.Z + b.Z);
        }

        public static Vector3D<TQuantity, TUnit> operator -(Vector3D<TQuantity, TUnit> a, Vector3D<TQuantity, TUnit> b)
        {
            return new Vector3D<TQuantity, TUnit>(a.X - b.X, a.Y - b.Y, a.Z - b.Z);
        }

        public static Vector3D<TQuantity, TUnit> operator*(Vector3D<TQuantity, TUnit> vector, double scalar)
        {
            return new Vector3D<TQuantity, TUnit>(vector.X * scalar, vector.Y * scalar, vector.Z * scalar);
        }

        public static Vector3D<TQuantity, TUnit> operator*(double scalar, Vector3D<TQuantity, TUnit> vector)
        {
            // Scalar multiplication gives the same result with the scalar on either side.
            return new Vector3D<TQuantity, TUnit>(vector.X * scalar, vector.Y * scalar, vector.Z * scalar);
        }

        public static Vector3D<TQuantity, TUnit> operator/(Vector3D<TQuantity, TUnit> vector, double scalar)
        {
            return new Vector3D<TQuantity, TUnit>(vector.X / scalar, vector.Y / scalar, vector.Z / scalar);
        }

        public static bool operator ==(Vector3D<TQuantity, TUnit> a, Vector3D<TQuantity, TUnit> b)
        {
            return a.X == b.X && a.Y == b.Y && a.Z == b.Z;
        }

        public static bool operator !=(Vector3D<TQuantity, TUnit> a, Vector3D<TQuantity, TUnit> b)
        {
            // True when any component differs, the exact negation of ==.
            return a.X != b.X || a.Y != b.Y || a.Z != b.Z;
        }

        public override bool Equals(object obj)
        {
            if (obj == null)
            {
                return false;
            }

            // A boxed vector of the same type is unboxed and compared; null and other types are
            // unequal.
            return obj is Vector3D<TQuantity, TUnit> && this.Equals((Vector3D<TQuantity, TUnit>)obj);
        }

        public override int GetHashCode()
        {
            // Hashes the three components together through a value tuple.
            return (this.X, this.Y, this.Z).GetHashCode();
        }

        #endregion Operators
    }
}
