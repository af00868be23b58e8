// Stand-in for the SWIG-generated wrapper DoubleVector of the native ball-flight engine's binding (not
// available): a handle to a record or list that the engine stand-in keeps (Engine.cs).
namespace SyvaTro.SharedCalculator.std {
using System;

public class DoubleVector : SwigVector<double> {
  internal DoubleVector(IntPtr cPtr, bool cMemoryOwn) : base(cPtr, cMemoryOwn) {
  }
}

}
