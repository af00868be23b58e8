// Stand-in for the SWIG-generated wrapper BallConversionOutput of the native ball-flight engine's binding (not
// available): a handle to a record or list that the engine stand-in keeps (Engine.cs).
namespace SyvaTro.SharedCalculator.Golf {
using System;

public class BallConversionOutput : SwigObject {
  internal BallConversionOutput(IntPtr cPtr, bool cMemoryOwn) : base(cPtr, cMemoryOwn) {
  }
}

}
