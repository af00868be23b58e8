// Stand-in for the SWIG-generated wrapper Callback of the native ball-flight engine's binding (not
// available): a handle to a record or list that the engine stand-in keeps (Engine.cs).
namespace SyvaTro.SharedCalculator {
using System;

public class Callback : SwigObject {
  internal Callback(IntPtr cPtr, bool cMemoryOwn) : base(cPtr, cMemoryOwn) {
  }
}

}
