// Stand-in for the SWIG-generated wrapper BallConversionInput of the native ball-flight engine's binding (not
// available): a handle to a record or list that the engine stand-in keeps (Engine.cs).
namespace SyvaTro.SharedCalculator.Golf {
using System;

public class BallConversionInput : SwigObject {
  internal BallConversionInput(IntPtr cPtr, bool cMemoryOwn) : base(cPtr, cMemoryOwn) {
  }
}

}
