/*
 * Holds a pointer to a native kick group and exposes its group id, its kick id list and its center
 * Location as properties. Each accessor calls into InstancePINVOKE and then rethrows any exception
 * the native side left pending. The native group is deleted on disposal only when this wrapper
 * created it through the public constructor.
 */
namespace SyvaTro.SharedCalculator.Football;

using System;
using System.Runtime.InteropServices;

public class KickGroup : IDisposable {
  private HandleRef swigCPtr;
  protected bool swigCMemOwn;
  internal KickGroup(IntPtr cPtr, bool cMemoryOwn) {
    swigCMemOwn = cMemoryOwn;
    swigCPtr = new HandleRef(this, cPtr);
  }

  /// <summary>
  /// A null group yields a zero pointer, so callers need no null check before passing a group to
  /// native code.
  /// </summary>
  internal static HandleRef getCPtr(KickGroup obj) {
    return (obj == null) ? new HandleRef(null, IntPtr.Zero) : obj.swigCPtr;
  }

  ~KickGroup() {
    Dispose(false);
  }

  public void Dispose() {
    Dispose(true);
    GC.SuppressFinalize(this);
  }

  protected virtual void Dispose(bool disposing) {
    lock(this) {
      if(swigCPtr.Handle != IntPtr.Zero) {
        if (swigCMemOwn) {
          swigCMemOwn = false;
          InstancePINVOKE.delete_Football_KickGroup(swigCPtr);
        }
        swigCPtr = new HandleRef(null, IntPtr.Zero);
      }
    }
  }

  /// <summary>
  /// GroupId crosses the native boundary as a uint, so a negative int can only be assigned through
  /// an explicit cast.
  /// </summary>
  public uint GroupId {
    set {
      InstancePINVOKE.Football_KickGroup_GroupId_set(swigCPtr, value);
      if (InstancePINVOKE.SWIGPendingException.Pending) throw InstancePINVOKE.SWIGPendingException.Retrieve();
    } 
    get {
      uint ret = InstancePINVOKE.Football_KickGroup_GroupId_get(swigCPtr);
      if (InstancePINVOKE.SWIGPendingException.Pending) throw InstancePINVOKE.SWIGPendingException.Retrieve();
      return ret;
    } 
  }

  /// <summary>
  /// The setter passes the pointer of the given IntVector. The getter wraps the group's own vector
  /// pointer with ownership false, so the returned IntVector does not take over freeing it.
  /// </summary>
  public SyvaTro.SharedCalculator.std.IntVector KickIds {
    set {
      InstancePINVOKE.Football_KickGroup_KickIds_set(swigCPtr, SyvaTro.SharedCalculator.std.IntVector.getCPtr(value));
      if (InstancePINVOKE.SWIGPendingException.Pending) throw InstancePINVOKE.SWIGPendingException.Retrieve();
    } 
    get {
      IntPtr cPtr = InstancePINVOKE.Football_KickGroup_KickIds_get(swigCPtr);
      SyvaTro.SharedCalculator.std.IntVector ret = (cPtr == IntPtr.Zero) ? null : new SyvaTro.SharedCalculator.std.IntVector(cPtr, false);
      if (InstancePINVOKE.SWIGPendingException.Pending) throw InstancePINVOKE.SWIGPendingException.Retrieve();
      return ret;
    } 
  }

  public Location GroupCenter {
    set {
      InstancePINVOKE.Football_KickGroup_GroupCenter_set(swigCPtr, Location.getCPtr(value));
      if (InstancePINVOKE.SWIGPendingException.Pending) throw InstancePINVOKE.SWIGPendingException.Retrieve();
    } 
    get {
      IntPtr cPtr = InstancePINVOKE.Football_KickGroup_GroupCenter_get(swigCPtr);
      Location ret = (cPtr == IntPtr.Zero) ? null : new Location(cPtr, false);
      if (InstancePINVOKE.SWIGPendingException.Pending) throw InstancePINVOKE.SWIGPendingException.Retrieve();
      return ret;
    } 
  }

  /// <summary>
  /// Allocates a fresh native group that this wrapper owns and later deletes.
  /// </summary>
  public KickGroup() : this(InstancePINVOKE.new_Football_KickGroup(), true) {
    if (InstancePINVOKE.SWIGPendingException.Pending) throw InstancePINVOKE.SWIGPendingException.Retrieve();
  }
}
