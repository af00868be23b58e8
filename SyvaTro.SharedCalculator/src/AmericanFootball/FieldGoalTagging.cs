/*
 * Wraps a native field goal tagging record holding two enum tags, hash mark and attempt distance.
 * Ownership and disposal work as in the other wrappers here: the public constructor makes an owned
 * native object, Dispose frees it once, and every access is followed by a check for a pending
 * native exception.
 */
namespace SyvaTro.SharedCalculator.AmericanFootball {
using System;
using System.Runtime.InteropServices;

public class FieldGoalTagging : IDisposable {
  private HandleRef swigCPtr;
  protected bool swigCMemOwn;

  internal FieldGoalTagging(IntPtr cPtr, bool cMemoryOwn) {
    swigCMemOwn = cMemoryOwn;
    swigCPtr = new HandleRef(this, cPtr);
  }

  /// <summary>
  /// A null wrapper maps to a zero handle, so a missing object can still be passed to a native
  /// call.
  /// </summary>
  internal static HandleRef getCPtr(FieldGoalTagging obj) {
    return (obj == null) ? new HandleRef(null, IntPtr.Zero) : obj.swigCPtr;
  }

  ~FieldGoalTagging() {
    Dispose(false);
  }

  public void Dispose() {
    Dispose(true);
    GC.SuppressFinalize(this);
  }

  protected virtual void Dispose(bool disposing) {
    lock(this) {
      if (swigCPtr.Handle != IntPtr.Zero) {
        if (swigCMemOwn) {
          swigCMemOwn = false;
          InstancePINVOKE.delete_AmericanFootball_FieldGoalTagging(swigCPtr);
        }
        swigCPtr = new HandleRef(null, IntPtr.Zero);
      }
    }
  }

  public HashMarkTag HashMarkTag { set {
      InstancePINVOKE.AmericanFootball_FieldGoalTagging_HashMarkTag_set(swigCPtr, (int)value);
      if (InstancePINVOKE.SWIGPendingException.Pending) throw InstancePINVOKE.SWIGPendingException.Retrieve();
    } 
    get {
      int ret = InstancePINVOKE.AmericanFootball_FieldGoalTagging_HashMarkTag_get(swigCPtr);
      if (InstancePINVOKE.SWIGPendingException.Pending) throw InstancePINVOKE.SWIGPendingException.Retrieve();
      // The cast back performs no range check, so an int from native code that matches no
      // HashMarkTag member yields an unnamed enum value rather than an exception.
      return (HashMarkTag)ret;
    } 
  }

  public AttemptDistanceTag AttemptDistanceTag { set {
      InstancePINVOKE.AmericanFootball_FieldGoalTagging_AttemptDistanceTag_set(swigCPtr, (int)value);
      if (InstancePINVOKE.SWIGPendingException.Pending) throw InstancePINVOKE.SWIGPendingException.Retrieve();
    } 
    get {
      int ret = InstancePINVOKE.AmericanFootball_FieldGoalTagging_AttemptDistanceTag_get(swigCPtr);
      if (InstancePINVOKE.SWIGPendingException.Pending) throw InstancePINVOKE.SWIGPendingException.Retrieve();
      // This is the same unchecked cast as HashMarkTag, so code that switches on the result should
      // handle values outside the named AttemptDistanceTag members.
      return (AttemptDistanceTag)ret;
    } 
  }

  public FieldGoalTagging() : this(InstancePINVOKE.new_AmericanFootball_FieldGoalTagging(), true) {
    if (InstancePINVOKE.SWIGPendingException.Pending) throw InstancePINVOKE.SWIGPendingException.Retrieve();
  }

}

}
