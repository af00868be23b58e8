/*
 * Holds the result of a measurement normalization in a native object: a normalized measurement
 * string and a normalized trajectory, stored as a vector of vectors of ball positions. Both
 * properties go through InstancePINVOKE and rethrow pending native exceptions. The trajectory
 * getter returns a wrapper that does not own the native vector, and this class frees its own
 * object only when it created it.
 */
using System;
using System.Runtime.InteropServices;

namespace SyvaTro.SharedCalculator.Golf {

public class MeasurementNormalizationOutput : IDisposable {
  private HandleRef swigCPtr;
  protected bool swigCMemOwn;
  
  internal MeasurementNormalizationOutput(IntPtr cPtr, bool cMemoryOwn) {
    swigCMemOwn = cMemoryOwn;
    swigCPtr = new HandleRef(this, cPtr);
  }
  
  internal static HandleRef getCPtr(MeasurementNormalizationOutput obj) {
    return (obj == null) ? new HandleRef(null, IntPtr.Zero) : obj.swigCPtr;
  }
  
  ~MeasurementNormalizationOutput() {
    Dispose(false);
  }
  
  public void Dispose() {
    Dispose(true);
    GC.SuppressFinalize(this);
  }
  
  protected virtual void Dispose(bool disposing) {
    lock(this) {
      // A zero handle means the object was already disposed or never had a native object, so a
      // repeated Dispose does nothing.
      if(swigCPtr.Handle != IntPtr.Zero) {
        if (swigCMemOwn) {
          swigCMemOwn = false;
          InstancePINVOKE.delete_Golf_MeasurementNormalizationOutput(swigCPtr);
        }
        swigCPtr = new HandleRef(null, IntPtr.Zero);
      }
    }
  }
  
  public string NormalizedMeasurement {
    set {
      InstancePINVOKE.Golf_MeasurementNormalizationOutput_NormalizedMeasurement_set(swigCPtr, value);
      if (InstancePINVOKE.SWIGPendingException.Pending) throw InstancePINVOKE.SWIGPendingException.Retrieve();
    } 
    get {
      // The string is marshalled by the InstancePINVOKE declaration. This wrapper does not trim,
      // check or cache it.
      string ret = InstancePINVOKE.Golf_MeasurementNormalizationOutput_NormalizedMeasurement_get(swigCPtr);
      if (InstancePINVOKE.SWIGPendingException.Pending) throw InstancePINVOKE.SWIGPendingException.Retrieve();
      return ret;
    } 
  }

  public SyvaTro.SharedCalculator.std.TrajectoryBallPositionVectorVector NormalizedTrajectory {
    set {
      // The handle of the managed vector wrapper is passed to native code, so the native setter
      // works on the vector the wrapper points to.
      InstancePINVOKE.Golf_MeasurementNormalizationOutput_NormalizedTrajectory_set(swigCPtr, SyvaTro.SharedCalculator.std.TrajectoryBallPositionVectorVector.getCPtr(value));
      if (InstancePINVOKE.SWIGPendingException.Pending) throw InstancePINVOKE.SWIGPendingException.Retrieve();
    } 
    get {
      IntPtr cPtr = InstancePINVOKE.Golf_MeasurementNormalizationOutput_NormalizedTrajectory_get(swigCPtr);
      // A zero pointer gives null. Otherwise a new wrapper is built without ownership around the
      // returned pointer, so disposing it leaves the native vector in place.
      SyvaTro.SharedCalculator.std.TrajectoryBallPositionVectorVector ret = (cPtr == IntPtr.Zero) ? null : new SyvaTro.SharedCalculator.std.TrajectoryBallPositionVectorVector(cPtr, false);
      if (InstancePINVOKE.SWIGPendingException.Pending) throw InstancePINVOKE.SWIGPendingException.Retrieve();
      return ret;
    } 
  }

  /// <summary>
  /// The public constructor is the only path shown here that creates an owning instance.
  /// </summary>
  public MeasurementNormalizationOutput() : this(InstancePINVOKE.new_Golf_MeasurementNormalizationOutput(), true) {
    if (InstancePINVOKE.SWIGPendingException.Pending) throw InstancePINVOKE.SWIGPendingException.Retrieve();
  }

}

}
