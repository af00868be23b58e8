/*
 * Wraps a two-dimensional float array so that matrix arithmetic can be written with operators.
 * Each operator and method passes the raw arrays to MatrixMath, and the result comes back as a
 * Matrix. The implicit conversion from float[,] lets array results and array literals be used as
 * matrices directly.
 */
namespace SyvaTro.Api.Devices.Numerics
{
    internal struct Matrix
    {
        /// <summary>
        /// This reference is the only state, so copies of a Matrix share one array and a write
        /// through one copy is seen by all of them. A default Matrix holds null, and its indexer
        /// throws.
        /// </summary>
        public float[,] Values;

        public Matrix(float[,] values)
        {
            Values = values;
        }

        public float this[int row, int column] => Values[row, column];

        public static implicit operator Matrix(float[,] values)
        {
            return new Matrix(values);
        }

        public static Matrix operator +(Matrix value1, Matrix value2)
        {
            return MatrixMath.Add(value1.Values, value2.Values);
        }

        public static Matrix operator -(Matrix value1, Matrix value2)
        {
            return MatrixMath.Subtract(value1.Values, value2.Values);
        }

        public static Matrix operator *(Matrix value1, Matrix value2)
        {
            return MatrixMath.Multiply(value1.Values, value2.Values);
        }

        public static Matrix operator *(Matrix value1, float value2)
        {
            return MatrixMath.Multiply(value1.Values, value2);
        }

        /// <summary>
        /// The scalar is forwarded in the same argument order as the right-hand form, so 2 * m and
        /// m * 2 reach the same MatrixMath overload.
        /// </summary>
        public static Matrix operator *(float value1, Matrix value2)
        {
            return MatrixMath.Multiply(value2.Values, value1);
        }

        public Matrix Transpose()
        {
            return MatrixMath.Transpose(Values);
        }

        public Matrix Inverse()
        {
            return MatrixMath.Inverse(Values);
        }

        public static Matrix Identity(int length)
        {
            return MatrixMath.Identity(length);
        }

        public static Matrix Diagonal(params float[] diagonal)
        {
            return MatrixMath.Diagonal(diagonal);
        }
    }
}
