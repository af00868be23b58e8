/*
 * Wraps one native weather record. It holds altitude, humidity, temperature, pressure, wind
 * velocity and direction, and latitude and longitude, and exposes four query methods answered by
 * native code. Property accessors and query methods all go through InstancePINVOKE on the same
 * handle and rethrow any exception the native call left pending. Because nothing is cached on the
 * managed side, a query made after changing a property is a fresh native call on the current
 * native object. Ownership follows the same rule as the other wrappers: only an owning instance
 * deletes its native object on Dispose or finalization.
 */
namespace SyvaTro.SharedCalculator.Golf {
  using System;
  
  public class WeatherConditions : IDisposable {
    /// <summary>
    /// HandleRef keeps this wrapper alive during every native call that uses the pointer. Dispose
    /// resets it to a zero handle.
    /// </summary>
    private global::System.Runtime.InteropServices.HandleRef swigCPtr;
    /// <summary>
    /// Set by the constructor that created the wrapper. Dispose clears it before deleting so the
    /// native object is freed at most once.
    /// </summary>
    protected bool swigCMemOwn;
    
    /// <summary>
    /// Builds a wrapper around a native pointer obtained elsewhere. cMemoryOwn false makes it a
    /// non-deleting view.
    /// </summary>
    internal WeatherConditions(global::System.IntPtr cPtr, bool cMemoryOwn) {
      swigCMemOwn = cMemoryOwn;
      swigCPtr = new global::System.Runtime.InteropServices.HandleRef(this, cPtr);
    }
    
    /// <summary>
    /// Used by other wrappers when passing weather data into native calls. A null argument becomes
    /// a zero handle.
    /// </summary>
    internal static global::System.Runtime.InteropServices.HandleRef getCPtr(WeatherConditions obj) {
      return (obj == null) ? new global::System.Runtime.InteropServices.HandleRef(null, global::System.IntPtr.Zero) : obj.swigCPtr;
    }
    
        ~WeatherConditions() {
            Dispose(false);
    }
    
    public void Dispose() {
      Dispose(true);
      global::System.GC.SuppressFinalize(this);
    }
    
    /// <summary>
    /// The lock, together with zeroing the handle, makes Dispose idempotent and keeps it from
    /// racing the finalizer. The native delete runs only for an owning wrapper with a non-zero
    /// handle.
    /// </summary>
    protected virtual void Dispose(bool disposing) {
      lock(this) {
        if(swigCPtr.Handle != global::System.IntPtr.Zero) {
          if (swigCMemOwn) {
            swigCMemOwn = false;
            InstancePINVOKE.delete_Golf_WeatherConditions(swigCPtr);
          }
          swigCPtr = new global::System.Runtime.InteropServices.HandleRef(null, global::System.IntPtr.Zero);
        }
      }
    }
    
    /// <summary>
    /// Every property below is a direct native field. Values go in and come out unchanged by this
    /// wrapper, and no unit is imposed here.
    /// </summary>
    public double Altitude { 
      set {
        InstancePINVOKE.Golf_WeatherConditions_Altitude_set(swigCPtr, value);
        if (InstancePINVOKE.SWIGPendingException.Pending) throw InstancePINVOKE.SWIGPendingException.Retrieve();
      } 
      get {
        double ret = InstancePINVOKE.Golf_WeatherConditions_Altitude_get(swigCPtr);
        if (InstancePINVOKE.SWIGPendingException.Pending) throw InstancePINVOKE.SWIGPendingException.Retrieve();
        return ret;
      } 
    }
    
    public double Humidity { 
      set {
        InstancePINVOKE.Golf_WeatherConditions_Humidity_set(swigCPtr, value);
        if (InstancePINVOKE.SWIGPendingException.Pending) throw InstancePINVOKE.SWIGPendingException.Retrieve();
      } 
      get {
        double ret = InstancePINVOKE.Golf_WeatherConditions_Humidity_get(swigCPtr);
        if (InstancePINVOKE.SWIGPendingException.Pending) throw InstancePINVOKE.SWIGPendingException.Retrieve();
        return ret;
      } 
    }
    
    public double Temperature { 
      set {
        InstancePINVOKE.Golf_WeatherConditions_Temperature_set(swigCPtr, value);
        if (InstancePINVOKE.SWIGPendingException.Pending) throw InstancePINVOKE.SWIGPendingException.Retrieve();
      } 
      get {
        double ret = InstancePINVOKE.Golf_WeatherConditions_Temperature_get(swigCPtr);
        if (InstancePINVOKE.SWIGPendingException.Pending) throw InstancePINVOKE.SWIGPendingException.Retrieve();
        return ret;
      } 
    }
    
    /// <summary>
    /// Stored separately from GetPressureAdjusted, which is a native query rather than a field.
    /// </summary>
    public double Pressure { 
      set {
        InstancePINVOKE.Golf_WeatherConditions_Pressure_set(swigCPtr, value);
        if (InstancePINVOKE.SWIGPendingException.Pending) throw InstancePINVOKE.SWIGPendingException.Retrieve();
      } 
      get {
        double ret = InstancePINVOKE.Golf_WeatherConditions_Pressure_get(swigCPtr);
        if (InstancePINVOKE.SWIGPendingException.Pending) throw InstancePINVOKE.SWIGPendingException.Retrieve();
        return ret;
      } 
    }
    
    /// <summary>
    /// Wind is stored as two separate fields, this one and WindDirection, each set on its own.
    /// </summary>
    public double WindVelocity { 
      set {
        InstancePINVOKE.Golf_WeatherConditions_WindVelocity_set(swigCPtr, value);
        if (InstancePINVOKE.SWIGPendingException.Pending) throw InstancePINVOKE.SWIGPendingException.Retrieve();
      } 
      get {
        double ret = InstancePINVOKE.Golf_WeatherConditions_WindVelocity_get(swigCPtr);
        if (InstancePINVOKE.SWIGPendingException.Pending) throw InstancePINVOKE.SWIGPendingException.Retrieve();
        return ret;
      } 
    }
    
    public double WindDirection { 
      set {
        InstancePINVOKE.Golf_WeatherConditions_WindDirection_set(swigCPtr, value);
        if (InstancePINVOKE.SWIGPendingException.Pending) throw InstancePINVOKE.SWIGPendingException.Retrieve();
      } 
      get {
        double ret = InstancePINVOKE.Golf_WeatherConditions_WindDirection_get(swigCPtr);
        if (InstancePINVOKE.SWIGPendingException.Pending) throw InstancePINVOKE.SWIGPendingException.Retrieve();
        return ret;
      } 
    }
    
    /// <summary>
    /// Latitude and Longitude are stored fields like the rest. This wrapper adds no range checks to
    /// them.
    /// </summary>
    public double Latitude { 
      set {
        InstancePINVOKE.Golf_WeatherConditions_Latitude_set(swigCPtr, value);
        if (InstancePINVOKE.SWIGPendingException.Pending) throw InstancePINVOKE.SWIGPendingException.Retrieve();
      } 
      get {
        double ret = InstancePINVOKE.Golf_WeatherConditions_Latitude_get(swigCPtr);
        if (InstancePINVOKE.SWIGPendingException.Pending) throw InstancePINVOKE.SWIGPendingException.Retrieve();
        return ret;
      } 
    }
    
    public double Longitude { 
      set {
        InstancePINVOKE.Golf_WeatherConditions_Longitude_set(swigCPtr, value);
        if (InstancePINVOKE.SWIGPendingException.Pending) throw InstancePINVOKE.SWIGPendingException.Retrieve();
      } 
      get {
        double ret = InstancePINVOKE.Golf_WeatherConditions_Longitude_get(swigCPtr);
        if (InstancePINVOKE.SWIGPendingException.Pending) throw InstancePINVOKE.SWIGPendingException.Retrieve();
        return ret;
      } 
    }
    
    /// <summary>
    /// Allocates a new native record owned by this instance. An error raised during construction is
    /// thrown from here.
    /// </summary>
    public WeatherConditions() : this(InstancePINVOKE.new_Golf_WeatherConditions(), true) {
      if (InstancePINVOKE.SWIGPendingException.Pending) throw InstancePINVOKE.SWIGPendingException.Retrieve();
    }
    
    /// <summary>
    /// Computed by the native side on each call. This wrapper keeps no copy of the result.
    /// </summary>
    public double GetDensity() {
      double ret = InstancePINVOKE.Golf_WeatherConditions_GetDensity(swigCPtr);
      // A native failure in the computation reaches the caller as a managed exception instead of a
      // returned value.
      if (InstancePINVOKE.SWIGPendingException.Pending) throw InstancePINVOKE.SWIGPendingException.Retrieve();
      return ret;
    }
    
    /// <summary>
    /// A native query, separate from the stored Pressure property, that is evaluated anew on every
    /// call.
    /// </summary>
    public double GetPressureAdjusted() {
      double ret = InstancePINVOKE.Golf_WeatherConditions_GetPressureAdjusted(swigCPtr);
      if (InstancePINVOKE.SWIGPendingException.Pending) throw InstancePINVOKE.SWIGPendingException.Retrieve();
      return ret;
    }
    
    /// <summary>
    /// Evaluated natively and returned as a double. The name is kept exactly as the native function
    /// spells it.
    /// </summary>
    public double GetTemperatureCelcius() {
      double ret = InstancePINVOKE.Golf_WeatherConditions_GetTemperatureCelcius(swigCPtr);
      if (InstancePINVOKE.SWIGPendingException.Pending) throw InstancePINVOKE.SWIGPendingException.Retrieve();
      return ret;
    }
    
    /// <summary>
    /// Like the other queries, it crosses to native code every time and throws if the call left an
    /// exception pending.
    /// </summary>
    public double GetGravity() {
      double ret = InstancePINVOKE.Golf_WeatherConditions_GetGravity(swigCPtr);
      if (InstancePINVOKE.SWIGPendingException.Pending) throw InstancePINVOKE.SWIGPendingException.Retrieve();
      return ret;
    }
    
  }
}
