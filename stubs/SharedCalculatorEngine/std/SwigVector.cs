// Stand-in for the SWIG-generated std::vector wrappers of the native ball-flight engine (not
// available) that the binding lacks: a list held by the engine stand-in, with the members callers
// use. Elements that are wrapper classes are kept as handles and wrapped on each read.
namespace SyvaTro.SharedCalculator.std {
using System;
using System.Collections.Generic;
using System.Reflection;

public class SwigVector<T> : SwigObject {
  internal SwigVector(IntPtr cPtr, bool cMemoryOwn) : base(cPtr, cMemoryOwn) {
  }

  private List<object> Items => (List<object>)Engine.Get(getCPtr(this));

  public int Count => Items.Count;

  public T this[int index] {
    get {
      var item = Items[index];
      return item is IntPtr cPtr
        ? (T)Activator.CreateInstance(typeof(T), BindingFlags.Instance | BindingFlags.NonPublic, null, new object[] { cPtr, false }, null)
        : (T)item;
    }
  }
}

}
