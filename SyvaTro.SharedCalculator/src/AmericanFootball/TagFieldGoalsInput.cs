/*
 * Wraps the native input for field-goal tagging: a FieldGoalToTagVector of field goals and an
 * IsCollege flag. Setting FieldGoals hands the vector's handle to native code. Reading it returns
 * a new vector wrapper around the native pointer, built with ownership false, or null when the
 * pointer is zero. The public constructor creates and owns the native input. Dispose, or the
 * finalizer, deletes it once when this wrapper owns it. Every native call is followed by a check
 * that throws any exception the native side left pending.
 */
using System;
using System.Runtime.InteropServices;

namespace SyvaTro.SharedCalculator.AmericanFootball {

public class TagFieldGoalsInput : IDisposable {
  private HandleRef swigCPtr;
  protected bool swigCMemOwn;

  internal TagFieldGoalsInput(IntPtr cPtr, bool cMemoryOwn) {
    swigCMemOwn = cMemoryOwn;
    swigCPtr = new HandleRef(this, cPtr);
  }

  internal static HandleRef getCPtr(TagFieldGoalsInput obj) {
    return (obj == null) ? new HandleRef(null, IntPtr.Zero) : obj.swigCPtr;
  }

  ~TagFieldGoalsInput() {
    Dispose(false);
  }

  public void Dispose() {
    Dispose(true);
    System.GC.SuppressFinalize(this);
  }

  protected virtual void Dispose(bool disposing) {
    // Locking means a Dispose from user code and one from the finalizer cannot both delete the
    // native input.
    lock(this) {
      if(swigCPtr.Handle != IntPtr.Zero) {
        if (swigCMemOwn) {
          swigCMemOwn = false;
          InstancePINVOKE.delete_AmericanFootball_TagFieldGoalsInput(swigCPtr);
        }
        swigCPtr = new HandleRef(null, IntPtr.Zero);
      }
    }
  }

  public SyvaTro.SharedCalculator.std.FieldGoalToTagVector FieldGoals {
    set {
      // Only the vector's handle is passed. What native code does with the vector's contents
      // happens on the native side.
      InstancePINVOKE.AmericanFootball_TagFieldGoalsInput_FieldGoals_set(swigCPtr, SyvaTro.SharedCalculator.std.FieldGoalToTagVector.getCPtr(value));
      if (InstancePINVOKE.SWIGPendingException.Pending) throw InstancePINVOKE.SWIGPendingException.Retrieve();
    } 
    get {
      IntPtr cPtr = InstancePINVOKE.AmericanFootball_TagFieldGoalsInput_FieldGoals_get(swigCPtr);
      // Each read builds a separate wrapper with ownership false, so it does not take over the
      // native vector.
      SyvaTro.SharedCalculator.std.FieldGoalToTagVector ret = (cPtr == IntPtr.Zero) ? null : new SyvaTro.SharedCalculator.std.FieldGoalToTagVector(cPtr, false);
      if (InstancePINVOKE.SWIGPendingException.Pending) throw InstancePINVOKE.SWIGPendingException.Retrieve();
      return ret;
    } 
  }

  public bool IsCollege {
    set {
      // The flag goes straight to the native field and is read back from there on each get.
      InstancePINVOKE.AmericanFootball_TagFieldGoalsInput_IsCollege_set(swigCPtr, value);
      if (InstancePINVOKE.SWIGPendingException.Pending) throw InstancePINVOKE.SWIGPendingException.Retrieve();
    } 
    get {
      bool ret = InstancePINVOKE.AmericanFootball_TagFieldGoalsInput_IsCollege_get(swigCPtr);
      if (InstancePINVOKE.SWIGPendingException.Pending) throw InstancePINVOKE.SWIGPendingException.Retrieve();
      return ret;
    } 
  }

  public TagFieldGoalsInput() : this(InstancePINVOKE.new_AmericanFootball_TagFieldGoalsInput(), true) {
    if (InstancePINVOKE.SWIGPendingException.Pending) throw InstancePINVOKE.SWIGPendingException.Retrieve();
  }

}

}
