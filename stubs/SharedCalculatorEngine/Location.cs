// Stand-in for the SWIG-generated wrapper Location of the native ball-flight engine's binding (not
// available): a handle to a record or list that the engine stand-in keeps (Engine.cs).
namespace SyvaTro.SharedCalculator {
using System;

public class Location : SwigObject {
  internal Location(IntPtr cPtr, bool cMemoryOwn) : base(cPtr, cMemoryOwn) {
  }
}

}
