/*
 * Wraps the native input for kick-off tagging: a KickOffToTagVector of kick-offs and an IsCollege
 * flag. It follows the same path as TagFieldGoalsInput. The vector setter passes the vector's
 * handle to native code. The getter returns a new wrapper built with ownership false, or null for
 * a zero pointer. The public constructor owns the native input, and Dispose or the finalizer
 * deletes it once. A pending native exception is thrown after every call.
 */
using System;
using System.Runtime.InteropServices;

namespace SyvaTro.SharedCalculator.AmericanFootball {

public class TagKickOffsInput : IDisposable {
  private HandleRef swigCPtr;
  protected bool swigCMemOwn;

  internal TagKickOffsInput(IntPtr cPtr, bool cMemoryOwn) {
    swigCMemOwn = cMemoryOwn;
    swigCPtr = new HandleRef(this, cPtr);
  }

  internal static HandleRef getCPtr(TagKickOffsInput obj) {
    return (obj == null) ? new HandleRef(null, IntPtr.Zero) : obj.swigCPtr;
  }

  ~TagKickOffsInput() {
    Dispose(false);
  }

  public void Dispose() {
    Dispose(true);
    System.GC.SuppressFinalize(this);
  }

  protected virtual void Dispose(bool disposing) {
    // The lock makes concurrent Dispose paths take turns, so the delete below runs at most once.
    lock(this) {
      if(swigCPtr.Handle != IntPtr.Zero) {
        if (swigCMemOwn) {
          swigCMemOwn = false;
          InstancePINVOKE.delete_AmericanFootball_TagKickOffsInput(swigCPtr);
        }
        swigCPtr = new HandleRef(null, IntPtr.Zero);
      }
    }
  }

  public SyvaTro.SharedCalculator.std.KickOffToTagVector KickOffs {
    set {
      // Only the handle of the given vector is passed to the native setter.
      InstancePINVOKE.AmericanFootball_TagKickOffsInput_KickOffs_set(swigCPtr, SyvaTro.SharedCalculator.std.KickOffToTagVector.getCPtr(value));
      if (InstancePINVOKE.SWIGPendingException.Pending) throw InstancePINVOKE.SWIGPendingException.Retrieve();
    } 
    get {
      IntPtr cPtr = InstancePINVOKE.AmericanFootball_TagKickOffsInput_KickOffs_get(swigCPtr);
      // The returned wrapper is built with ownership false, so it does not take over the native
      // vector. Two reads give two wrappers for the same pointer.
      SyvaTro.SharedCalculator.std.KickOffToTagVector ret = (cPtr == IntPtr.Zero) ? null : new SyvaTro.SharedCalculator.std.KickOffToTagVector(cPtr, false);
      if (InstancePINVOKE.SWIGPendingException.Pending) throw InstancePINVOKE.SWIGPendingException.Retrieve();
      return ret;
    } 
  }

  public bool IsCollege {
    set {
      InstancePINVOKE.AmericanFootball_TagKickOffsInput_IsCollege_set(swigCPtr, value);
      if (InstancePINVOKE.SWIGPendingException.Pending) throw InstancePINVOKE.SWIGPendingException.Retrieve();
    } 
    get {
      bool ret = InstancePINVOKE.AmericanFootball_TagKickOffsInput_IsCollege_get(swigCPtr);
      if (InstancePINVOKE.SWIGPendingException.Pending) throw InstancePINVOKE.SWIGPendingException.Retrieve();
      return ret;
    } 
  }

  public TagKickOffsInput() : this(InstancePINVOKE.new_AmericanFootball_TagKickOffsInput(), true) {
    if (InstancePINVOKE.SWIGPendingException.Pending) throw InstancePINVOKE.SWIGPendingException.Retrieve();
  }

}

}
