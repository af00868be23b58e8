// Stand-in for the SWIG-generated wrapper FieldGoalTaggingVector of the native ball-flight engine's binding (not
// available): a handle to a record or list that the engine stand-in keeps (Engine.cs).
namespace SyvaTro.SharedCalculator.std {
using System;

public class FieldGoalTaggingVector : SwigVector<AmericanFootball.FieldGoalTagging> {
  internal FieldGoalTaggingVector(IntPtr cPtr, bool cMemoryOwn) : base(cPtr, cMemoryOwn) {
  }
}

}
