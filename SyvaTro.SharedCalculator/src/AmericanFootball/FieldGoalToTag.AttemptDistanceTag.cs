/*
 * Adds to FieldGoalToTag a property that reads and writes the native attempt-distance tag. The tag
 * crosses the native boundary as an int.
 */
using System;
using System.Runtime.InteropServices;

namespace SyvaTro.SharedCalculator.AmericanFootball {

public partial class FieldGoalToTag {
  public AttemptDistanceTag AttemptDistanceTag {
    set {
      InstancePINVOKE.AmericanFootball_FieldGoalToTag_AttemptDistanceTag_set(swigCPtr, (int)value);
      if (InstancePINVOKE.SWIGPendingException.Pending) throw InstancePINVOKE.SWIGPendingException.Retrieve();
    } 
    get {
      // The int is cast back with no range check, so a value outside 0 to 3 becomes an unnamed
      // enum value.
      int ret = InstancePINVOKE.AmericanFootball_FieldGoalToTag_AttemptDistanceTag_get(swigCPtr);
      if (InstancePINVOKE.SWIGPendingException.Pending) throw InstancePINVOKE.SWIGPendingException.Retrieve();
      return (AttemptDistanceTag)ret;
    } 
  }

}

}
