/*
 * Wraps a native kick-off tagging object and exposes its hash-mark and hang-time tags as enum
 * properties. The public constructor creates the native object and owns it. The internal
 * constructor wraps an existing pointer with the ownership it is given. After every native call,
 * any exception the native side left pending is retrieved and thrown. Dispose, or the finalizer if
 * Dispose is never called, releases the native object once.
 */
using System;
using System.Runtime.InteropServices;

namespace SyvaTro.SharedCalculator.AmericanFootball {

public class KickOffTagging : IDisposable {
  /// <summary>
  /// Holding the pointer in a HandleRef keeps this wrapper reachable until each native call that
  /// receives it has returned.
  /// </summary>
  private HandleRef swigCPtr;
  /// <summary>
  /// True only while this wrapper is responsible for deleting the native object.
  /// </summary>
  protected bool swigCMemOwn;

  internal KickOffTagging(IntPtr cPtr, bool cMemoryOwn) {
    swigCMemOwn = cMemoryOwn;
    swigCPtr = new HandleRef(this, cPtr);
  }

  internal static HandleRef getCPtr(KickOffTagging obj) {
    // A null wrapper is passed to native code as a zero pointer.
    return (obj == null) ? new HandleRef(null, IntPtr.Zero) : obj.swigCPtr;
  }

  ~KickOffTagging() {
    Dispose(false);
  }

  public void Dispose() {
    Dispose(true);
    System.GC.SuppressFinalize(this);
  }

  protected virtual void Dispose(bool disposing) {
    lock(this) {
      if(swigCPtr.Handle != IntPtr.Zero) {
        if (swigCMemOwn) {
          swigCMemOwn = false;
          InstancePINVOKE.delete_AmericanFootball_KickOffTagging(swigCPtr);
        }
        swigCPtr = new HandleRef(null, IntPtr.Zero);
      }
    }
  }

  public HashMarkTag HashMarkTag {
    set {
      InstancePINVOKE.AmericanFootball_KickOffTagging_HashMarkTag_set(swigCPtr, (int)value);
      if (InstancePINVOKE.SWIGPendingException.Pending) throw InstancePINVOKE.SWIGPendingException.Retrieve();
    } 
    get {
      // For example, a native 2 comes back as HangTimeTag-style casting does, here as
      // HashMarkTag.Right; a value outside 0 to 2 becomes an unnamed enum value.
      int ret = InstancePINVOKE.AmericanFootball_KickOffTagging_HashMarkTag_get(swigCPtr);
      if (InstancePINVOKE.SWIGPendingException.Pending) throw InstancePINVOKE.SWIGPendingException.Retrieve();
      return (HashMarkTag)ret;
    } 
  }

  public HangTimeTag HangTimeTag {
    set {
      InstancePINVOKE.AmericanFootball_KickOffTagging_HangTimeTag_set(swigCPtr, (int)value);
      if (InstancePINVOKE.SWIGPendingException.Pending) throw InstancePINVOKE.SWIGPendingException.Retrieve();
    } 
    get {
      int ret = InstancePINVOKE.AmericanFootball_KickOffTagging_HangTimeTag_get(swigCPtr);
      if (InstancePINVOKE.SWIGPendingException.Pending) throw InstancePINVOKE.SWIGPendingException.Retrieve();
      return (HangTimeTag)ret;
    } 
  }

  public KickOffTagging() : this(InstancePINVOKE.new_AmericanFootball_KickOffTagging(), true) {
    if (InstancePINVOKE.SWIGPendingException.Pending) throw InstancePINVOKE.SWIGPendingException.Retrieve();
  }

}

}
