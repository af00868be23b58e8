// Stand-in for the SWIG-generated wrapper IntVector of the native ball-flight engine's binding (not
// available): a handle to a record or list that the engine stand-in keeps (Engine.cs).
namespace SyvaTro.SharedCalculator.std {
using System;

public class IntVector : SwigVector<int> {
  internal IntVector(IntPtr cPtr, bool cMemoryOwn) : base(cPtr, cMemoryOwn) {
  }
}

}
