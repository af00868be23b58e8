// Stand-in for the SWIG-generated wrapper code of the native ball-flight engine (not available):
// the base of the wrapper classes that are missing from the binding. The handle points to a
// managed object of the engine stand-in (see Engine.cs).
namespace SyvaTro.SharedCalculator {
using System;
using System.Runtime.InteropServices;

public abstract class SwigObject : IDisposable {
  private HandleRef swigCPtr;
  protected bool swigCMemOwn;

  protected SwigObject(IntPtr cPtr, bool cMemoryOwn) {
    swigCMemOwn = cMemoryOwn;
    swigCPtr = new HandleRef(this, cPtr);
  }

  internal static HandleRef getCPtr(SwigObject obj) {
    return (obj == null) ? new HandleRef(null, IntPtr.Zero) : obj.swigCPtr;
  }

  ~SwigObject() {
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
          Engine.Delete(swigCPtr);
        }
        swigCPtr = new HandleRef(null, IntPtr.Zero);
      }
    }
  }
}

}
