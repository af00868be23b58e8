/*
 * Wraps a native record of where and when a ball crosses a wall. It holds a crossing position, a
 * crossing time, and the wall's players as a PlayerInWallVector. Each accessor forwards to its
 * InstancePINVOKE function on the stored pointer, then throws any exception left pending by that
 * call. Getters for the position and the player vector return wrappers that borrow native pointers
 * without owning them. The record itself is deleted on disposal only when this wrapper allocated
 * it.
 */
namespace SyvaTro.SharedCalculator.Football;

using System;
using System.Runtime.InteropServices;

public class WallCrossingData : IDisposable {
  private HandleRef swigCPtr;
  protected bool swigCMemOwn;
  internal WallCrossingData(IntPtr cPtr, bool cMemoryOwn) {
    swigCMemOwn = cMemoryOwn;
    swigCPtr = new HandleRef(this, cPtr);
  }

  internal static HandleRef getCPtr(WallCrossingData obj) {
    return (obj == null) ? new HandleRef(null, IntPtr.Zero) : obj.swigCPtr;
  }

  ~WallCrossingData() {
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
          InstancePINVOKE.delete_Football_WallCrossingData(swigCPtr);
        }
        swigCPtr = new HandleRef(null, IntPtr.Zero);
      }
    }
  }

  public Location WallCrossingPos {
    set {
      InstancePINVOKE.Football_WallCrossingData_WallCrossingPos_set(swigCPtr, Location.getCPtr(value));
      if (InstancePINVOKE.SWIGPendingException.Pending) throw InstancePINVOKE.SWIGPendingException.Retrieve();
    } 
    get {
      IntPtr cPtr = InstancePINVOKE.Football_WallCrossingData_WallCrossingPos_get(swigCPtr);
      // Zero pointer gives null. Otherwise the Location wraps the returned pointer with ownership
      // false, so disposing it is not what frees that memory.
      Location ret = (cPtr == IntPtr.Zero) ? null : new Location(cPtr, false);
      if (InstancePINVOKE.SWIGPendingException.Pending) throw InstancePINVOKE.SWIGPendingException.Retrieve();
      return ret;
    } 
  }

  /// <summary>
  /// Passed and returned by value as a double, with no range check in this class.
  /// </summary>
  public double WallCrossingTime {
    set {
      InstancePINVOKE.Football_WallCrossingData_WallCrossingTime_set(swigCPtr, value);
      if (InstancePINVOKE.SWIGPendingException.Pending) throw InstancePINVOKE.SWIGPendingException.Retrieve();
    } 
    get {
      double ret = InstancePINVOKE.Football_WallCrossingData_WallCrossingTime_get(swigCPtr);
      if (InstancePINVOKE.SWIGPendingException.Pending) throw InstancePINVOKE.SWIGPendingException.Retrieve();
      return ret;
    } 
  }

  public SyvaTro.SharedCalculator.std.PlayerInWallVector WallPlayers {
    set {
      // The setter sends the given vector's pointer to native code. The getter wraps the returned
      // pointer with ownership false, or returns null for a zero pointer.
      InstancePINVOKE.Football_WallCrossingData_WallPlayers_set(swigCPtr, SyvaTro.SharedCalculator.std.PlayerInWallVector.getCPtr(value));
      if (InstancePINVOKE.SWIGPendingException.Pending) throw InstancePINVOKE.SWIGPendingException.Retrieve();
    } 
    get {
      IntPtr cPtr = InstancePINVOKE.Football_WallCrossingData_WallPlayers_get(swigCPtr);
      SyvaTro.SharedCalculator.std.PlayerInWallVector ret = (cPtr == IntPtr.Zero) ? null : new SyvaTro.SharedCalculator.std.PlayerInWallVector(cPtr, false);
      if (InstancePINVOKE.SWIGPendingException.Pending) throw InstancePINVOKE.SWIGPendingException.Retrieve();
      return ret;
    } 
  }

  /// <summary>
  /// Creates an owned native record, deleted once by Dispose or the finalizer.
  /// </summary>
  public WallCrossingData() : this(InstancePINVOKE.new_Football_WallCrossingData(), true) {
    if (InstancePINVOKE.SWIGPendingException.Pending) throw InstancePINVOKE.SWIGPendingException.Retrieve();
  }
}
