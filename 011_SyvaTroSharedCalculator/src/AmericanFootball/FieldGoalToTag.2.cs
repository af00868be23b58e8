using System;
using System.Runtime.InteropServices;

namespace SyvaTro.SharedCalculator.AmericanFootball {

/// <summary>
/// One field goal to tag: where it was kicked from and its attempt-distance band.
/// </summary>
public class FieldGoalToTag : IDisposable {
  private HandleRef swigCPtr;
  protected bool swigCMemOwn;

  internal FieldGoalToTag(IntPtr cPtr, bool cMemoryOwn) {
    swigCMemOwn = cMemoryOwn;
    swigCPtr = new HandleRef(this, cPtr);
  }

  internal static HandleRef getCPtr(FieldGoalToTag obj) {
    return (obj == null) ? new HandleRef(null, IntPtr.Zero) : obj.swigCPtr;
  }

  ~FieldGoalToTag() {
    Dispose(false);
  }

  public void Dispose() {
    Dispose(true);
    System.GC.SuppressFinalize(this);
  }

  /// <summary>
  /// Only an owning wrapper deletes the native object, and the flag reset keeps that to once.
  /// </summary>
  protected virtual void Dispose(bool disposing) {
    lock(this) {
      if(swigCPtr.Handle != IntPtr.Zero) {
        if (swigCMemOwn) {
          swigCMemOwn = false;
          InstancePINVOKE.delete_AmericanFootball_FieldGoalToTag(swigCPtr);
        }
        swigCPtr = new HandleRef(null, IntPtr.Zero);
      }
    }
  }

  public Location KickLocation {
    set {
      InstancePINVOKE.AmericanFootball_FieldGoalToTag_KickLocation_set(swigCPtr, Location.getCPtr(value));
      if (InstancePINVOKE.SWIGPendingException.Pending) throw InstancePINVOKE.SWIGPendingException.Retrieve();
    } 
    get {
      IntPtr cPtr = InstancePINVOKE.AmericanFootball_FieldGoalToTag_KickLocation_get(swigCPtr);
      // The Location returned borrows memory from this object and is invalid after it is disposed.
      Location ret = (cPtr == IntPtr.Zero) ? null : new Location(cPtr, false);
      if (InstancePINVOKE.SWIGPendingException.Pending) throw InstancePINVOKE.SWIGPendingException.Retrieve();
      return ret;
    } 
  }

  public AttemptDistanceTag AttemptDistanceTag {
    set {
      InstancePINVOKE.AmericanFootball_FieldGoalToTag_AttemptDistanceTag_set(swigCPtr, (int)value);
      if (InstancePINVOKE.SWIGPendingException.Pending) throw InstancePINVOKE.SWIGPendingException.Retrieve();
    } 
    get {
      int ret = InstancePINVOKE.AmericanFootball_FieldGoalToTag_AttemptDistanceTag_get(swigCPtr);
      if (InstancePINVOKE.SWIGPendingException.Pending) throw InstancePINVOKE.SWIGPendingException.Retrieve();
      // The cast does not check the value, so a native int outside 0 to 3 gives an unnamed enum
      // value.
      return (AttemptDistanceTag)ret;
    } 
  }

  public FieldGoalToTag() : this(InstancePINVOKE.new_AmericanFootball_FieldGoalToTag(), true) {
    if (InstancePINVOKE.SWIGPendingException.Pending) throw InstancePINVOKE.SWIGPendingException.Retrieve();
  }

}

}
