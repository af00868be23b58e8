/*
 * Drives a native calculator. Callers configure club, ball, weather and a minimum shot count, feed
 * in strokes as JsonStroke objects or JSON text, add impact-location measurements as JSON, and
 * call Execute or GetOutput to obtain a TracyOutput. GetState reports the calculator's state as a
 * State enum, and Reset is passed straight to native code. Every method is a single native call
 * followed by a rethrow of any pending native error, so failures surface as managed exceptions at
 * the call that caused them.
 */
using System;
using System.Runtime.InteropServices;

namespace SyvaTro.SharedCalculator.Golf.Tracy {

public class TracyCalculator : IDisposable {
  private HandleRef swigCPtr;
  /// <summary>
  /// Only a calculator built with the public constructor owns its native object and deletes it on
  /// Dispose.
  /// </summary>
  protected bool swigCMemOwn;

  internal TracyCalculator(IntPtr cPtr, bool cMemoryOwn) {
    swigCMemOwn = cMemoryOwn;
    swigCPtr = new HandleRef(this, cPtr);
  }

  internal static HandleRef getCPtr(TracyCalculator obj) {
    return (obj == null) ? new HandleRef(null, IntPtr.Zero) : obj.swigCPtr;
  }

  ~TracyCalculator() {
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
          // Native deletion happens under the lock, so two threads disposing the same calculator
          // cannot both delete it.
          InstancePINVOKE.delete_Golf_Tracy_TracyCalculator(swigCPtr);
        }
        swigCPtr = new HandleRef(null, IntPtr.Zero);
      }
    }
  }

  public TracyCalculator() : this(InstancePINVOKE.new_Golf_Tracy_TracyCalculator(), true) {
    if (InstancePINVOKE.SWIGPendingException.Pending) throw InstancePINVOKE.SWIGPendingException.Retrieve();
  }

  public SyvaTro.SharedCalculator.std.NormalizedStrokeVector NormalizedStrokes { 
    set {
      InstancePINVOKE.Golf_Tracy_TracyCalculator_NormalizedStrokes_set(swigCPtr, SyvaTro.SharedCalculator.std.NormalizedStrokeVector.getCPtr(value));
      if (InstancePINVOKE.SWIGPendingException.Pending) throw InstancePINVOKE.SWIGPendingException.Retrieve();
    } 
    get {
      IntPtr tmp = InstancePINVOKE.Golf_Tracy_TracyCalculator_NormalizedStrokes_get(swigCPtr);
      // The vector is a non-owning view created each time the property is read; disposing it does
      // not free the calculator's native data.
      SyvaTro.SharedCalculator.std.NormalizedStrokeVector ret = (tmp == IntPtr.Zero) ? null : new SyvaTro.SharedCalculator.std.NormalizedStrokeVector(tmp, false);
      if (InstancePINVOKE.SWIGPendingException.Pending) throw InstancePINVOKE.SWIGPendingException.Retrieve();
      return ret;
    } 
  }

  public SyvaTro.SharedCalculator.std.InliersVector Inliers { 
    set {
      // Assigning Inliers passes the vector's native pointer, or a zero pointer when value is
      // null.
      InstancePINVOKE.Golf_Tracy_TracyCalculator_Inliers_set(swigCPtr, SyvaTro.SharedCalculator.std.InliersVector.getCPtr(value));
      if (InstancePINVOKE.SWIGPendingException.Pending) throw InstancePINVOKE.SWIGPendingException.Retrieve();
    } 
    get {
      IntPtr tmp = InstancePINVOKE.Golf_Tracy_TracyCalculator_Inliers_get(swigCPtr);
      SyvaTro.SharedCalculator.std.InliersVector ret = (tmp == IntPtr.Zero) ? null : new SyvaTro.SharedCalculator.std.InliersVector(tmp, false);
      if (InstancePINVOKE.SWIGPendingException.Pending) throw InstancePINVOKE.SWIGPendingException.Retrieve();
      return ret;
    } 
  }

  /// <summary>
  /// Reset is a plain native call; any effect it has on strokes, inliers or settings lives in
  /// native code.
  /// </summary>
  public void Reset() {
    InstancePINVOKE.Golf_Tracy_TracyCalculator_Reset(swigCPtr);
    if (InstancePINVOKE.SWIGPendingException.Pending) throw InstancePINVOKE.SWIGPendingException.Retrieve();
  }

  public ClubType ClubType { 
    set {
      InstancePINVOKE.Golf_Tracy_TracyCalculator_ClubType_set(swigCPtr, (int)value);
      if (InstancePINVOKE.SWIGPendingException.Pending) throw InstancePINVOKE.SWIGPendingException.Retrieve();
    } 
    get {
      int ret = InstancePINVOKE.Golf_Tracy_TracyCalculator_ClubType_get(swigCPtr);
      if (InstancePINVOKE.SWIGPendingException.Pending) throw InstancePINVOKE.SWIGPendingException.Retrieve();
      return (ClubType)ret;
    } 
  }

  public BallType BallType { 
    set {
      InstancePINVOKE.Golf_Tracy_TracyCalculator_BallType_set(swigCPtr, (int)value);
      if (InstancePINVOKE.SWIGPendingException.Pending) throw InstancePINVOKE.SWIGPendingException.Retrieve();
    } 
    get {
      int ret = InstancePINVOKE.Golf_Tracy_TracyCalculator_BallType_get(swigCPtr);
      if (InstancePINVOKE.SWIGPendingException.Pending) throw InstancePINVOKE.SWIGPendingException.Retrieve();
      return (BallType)ret;
    } 
  }

  /// <summary>
  /// The club type crosses as an int, and a null club_configuration is sent as a zero pointer
  /// through getCPtr.
  /// </summary>
  public void SetClub(ClubType _club_type, ClubConfiguration club_configuration) {
    InstancePINVOKE.Golf_Tracy_TracyCalculator_SetClub(swigCPtr, (int)_club_type, ClubConfiguration.getCPtr(club_configuration));
    if (InstancePINVOKE.SWIGPendingException.Pending) throw InstancePINVOKE.SWIGPendingException.Retrieve();
  }

  public void SetBall(BallType ball_type) {
    InstancePINVOKE.Golf_Tracy_TracyCalculator_SetBall(swigCPtr, (int)ball_type);
    if (InstancePINVOKE.SWIGPendingException.Pending) throw InstancePINVOKE.SWIGPendingException.Retrieve();
  }

  /// <summary>
  /// The two overloads accept a stroke either as a JsonStroke object, passed by native pointer, or
  /// as raw JSON text. Any error the native side records is thrown on the next line.
  /// </summary>
  public void AddStroke(JsonStroke input) {
    InstancePINVOKE.Golf_Tracy_TracyCalculator_AddStroke__SWIG_0(swigCPtr, JsonStroke.getCPtr(input));
    if (InstancePINVOKE.SWIGPendingException.Pending) throw InstancePINVOKE.SWIGPendingException.Retrieve();
  }

  public void AddStroke(string json) {
    InstancePINVOKE.Golf_Tracy_TracyCalculator_AddStroke__SWIG_1(swigCPtr, json);
    if (InstancePINVOKE.SWIGPendingException.Pending) throw InstancePINVOKE.SWIGPendingException.Retrieve();
  }

  public void AddImpactLocationMeasurement(string json) {
    InstancePINVOKE.Golf_Tracy_TracyCalculator_AddImpactLocationMeasurement(swigCPtr, json);
    if (InstancePINVOKE.SWIGPendingException.Pending) throw InstancePINVOKE.SWIGPendingException.Retrieve();
  }

  /// <summary>
  /// Weather can be given here as three doubles or through the Weather property as a
  /// WeatherConditions object; these are separate native entry points.
  /// </summary>
  public void SetWeather(double altitude, double humidity, double temperature) {
    InstancePINVOKE.Golf_Tracy_TracyCalculator_SetWeather(swigCPtr, altitude, humidity, temperature);
    if (InstancePINVOKE.SWIGPendingException.Pending) throw InstancePINVOKE.SWIGPendingException.Retrieve();
  }

  /// <summary>
  /// The minimum is forwarded as an int with no checks here; zero or negative values go to native
  /// code as they are.
  /// </summary>
  public void SetMinimumShotNumber(int minimum_shot) {
    InstancePINVOKE.Golf_Tracy_TracyCalculator_SetMinimumShotNumber(swigCPtr, minimum_shot);
    if (InstancePINVOKE.SWIGPendingException.Pending) throw InstancePINVOKE.SWIGPendingException.Retrieve();
  }

  /// <summary>
  /// The native int is cast to State without range checking.
  /// </summary>
  public State GetState() {
    int ret = InstancePINVOKE.Golf_Tracy_TracyCalculator_GetState(swigCPtr);
    if (InstancePINVOKE.SWIGPendingException.Pending) throw InstancePINVOKE.SWIGPendingException.Retrieve();
    return (State)ret;
  }

  public TracyOutput GetOutput() {
    // Unlike the property getters, this creates the result with ownership true, so the caller
    // should dispose the TracyOutput to release its native memory promptly; otherwise the
    // finalizer releases it.
    TracyOutput ret = new TracyOutput(InstancePINVOKE.Golf_Tracy_TracyCalculator_GetOutput(swigCPtr), true);
    if (InstancePINVOKE.SWIGPendingException.Pending) throw InstancePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  public WeatherConditions Weather { 
    set {
      InstancePINVOKE.Golf_Tracy_TracyCalculator_Weather_set(swigCPtr, WeatherConditions.getCPtr(value));
      if (InstancePINVOKE.SWIGPendingException.Pending) throw InstancePINVOKE.SWIGPendingException.Retrieve();
    } 
    get {
      IntPtr tmp = InstancePINVOKE.Golf_Tracy_TracyCalculator_Weather_get(swigCPtr);
      WeatherConditions ret = (tmp == IntPtr.Zero) ? null : new WeatherConditions(tmp, false);
      if (InstancePINVOKE.SWIGPendingException.Pending) throw InstancePINVOKE.SWIGPendingException.Retrieve();
      return ret;
    } 
  }

  /// <summary>
  /// Execute also returns an owned TracyOutput. Each call yields a new wrapper that must be
  /// disposed independently of the calculator.
  /// </summary>
  public TracyOutput Execute() {
    TracyOutput ret = new TracyOutput(InstancePINVOKE.Golf_Tracy_TracyCalculator_Execute(swigCPtr), true);
    if (InstancePINVOKE.SWIGPendingException.Pending) throw InstancePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

}

}
