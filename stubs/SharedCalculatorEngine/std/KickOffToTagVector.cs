// Stand-in for the SWIG-generated wrapper KickOffToTagVector of the native ball-flight engine's binding (not
// available): a handle to a record or list that the engine stand-in keeps (Engine.cs).
namespace SyvaTro.SharedCalculator.std {
using System;

public class KickOffToTagVector : SwigVector<AmericanFootball.KickOffToTag> {
  internal KickOffToTagVector(IntPtr cPtr, bool cMemoryOwn) : base(cPtr, cMemoryOwn) {
  }
}

}
