/*
 * Manages only the lifetime of a native object: the public constructor creates it and owns it, and
 * Dispose or the finalizer deletes it when owned. This class defines no accessors for the object's
 * contents, so a managed holder can only create it, pass its handle through getCPtr, or dispose
 * it.
 */
using System;
using System.Runtime.InteropServices;

namespace SyvaTro.SharedCalculator.Golf.Tracy
{
  public class JsonStroke : IDisposable {
    private HandleRef swigCPtr;
    protected bool swigCMemOwn;

    internal JsonStroke(IntPtr cPtr, bool cMemoryOwn) {
      swigCMemOwn = cMemoryOwn;
      swigCPtr = new HandleRef(this, cPtr);
    }

    internal static HandleRef getCPtr(JsonStroke obj) {
      return (obj == null) ? new HandleRef(null, IntPtr.Zero) : obj.swigCPtr;
    }

    ~JsonStroke() {
      Dispose(false);
    }

    public void Dispose() {
      Dispose(true);
      global::System.GC.SuppressFinalize(this);
    }

    protected virtual void Dispose(bool disposing) {
      lock(this) {
        if(swigCPtr.Handle != IntPtr.Zero) {
          if (swigCMemOwn) {
            // Ownership is cleared before the delete, so a second Dispose skips it.
            swigCMemOwn = false;
            InstancePINVOKE.delete_Golf_Tracy_JsonStroke(swigCPtr);
          }
          swigCPtr = new HandleRef(null, IntPtr.Zero);
        }
      }
    }

    public JsonStroke() : this(InstancePINVOKE.new_Golf_Tracy_JsonStroke(), true) {
      if (InstancePINVOKE.SWIGPendingException.Pending) throw InstancePINVOKE.SWIGPendingException.Retrieve();
    }

  }
}
