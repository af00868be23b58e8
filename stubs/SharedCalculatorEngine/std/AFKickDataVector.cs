// Stand-in for the SWIG-generated wrapper AFKickDataVector of the native ball-flight engine's binding (not
// available): a handle to a record or list that the engine stand-in keeps (Engine.cs).
namespace SyvaTro.SharedCalculator.std {
using System;

public class AFKickDataVector : SwigVector<AmericanFootball.KickData> {
  internal AFKickDataVector(IntPtr cPtr, bool cMemoryOwn) : base(cPtr, cMemoryOwn) {
  }
}

}
