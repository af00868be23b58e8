/*
 * Wraps a native vector of Parameter objects, reached through a handle and InstancePINVOKE calls,
 * and presents it as a .NET list with indexing, range edits, copying and enumeration. Each native
 * call is followed by a check of InstancePINVOKE.SWIGPendingException, and any exception the
 * native side recorded is rethrown right after the call that caused it. A handle and an ownership
 * flag decide whether Dispose or the finalizer frees the native vector, and disposal zeroes the
 * handle. Reads by index return non-owning wrappers, while CopyTo and ToArray return owning ones.
 * The nested enumerator walks by index and stops once Count changes.
 */
using System;
using System.Runtime.InteropServices;
using System.Collections;
using System.Collections.Generic;

namespace SyvaTro.SharedCalculator.std {
	public class ParameterVector : IDisposable, IEnumerable, IEnumerable<global::SyvaTro.SharedCalculator.Golf.Tracy.Parameter> {
		/// <summary>
		/// Handle to the native vector, passed to every native call; Dispose replaces it with a
		/// zero handle.
		/// </summary>
		private HandleRef swigCPtr;
		/// <summary>
		/// True when this wrapper must free the native vector; Dispose clears it before the delete
		/// call, so the vector is deleted at most once.
		/// </summary>
		protected bool swigCMemOwn;
    
		/// <summary>
		/// Wraps an existing native pointer; cMemoryOwn true makes this object delete it on
		/// disposal, false leaves the pointer to whoever created it.
		/// </summary>
		internal ParameterVector(IntPtr cPtr, bool cMemoryOwn) {
			swigCMemOwn = cMemoryOwn;
			swigCPtr = new HandleRef(this, cPtr);
		}

		/// <summary>
		/// Gives the handle to pass to native calls, or a zero handle when obj is null, so a null
		/// argument reaches the native side as a null pointer.
		/// </summary>
		internal static HandleRef getCPtr(ParameterVector obj) {
			return (obj == null) ? new HandleRef(null, IntPtr.Zero) : obj.swigCPtr;
		}

		/// <summary>
		/// Runs only if Dispose was not called, because Dispose suppresses finalization.
		/// </summary>
		~ParameterVector() {
			Dispose(false);
		}

		public void Dispose() {
			Dispose(true);
			GC.SuppressFinalize(this);
		}

		/// <summary>
		/// The lock keeps a Dispose and a finalizer from both deleting the vector; a non-owning
		/// wrapper only drops its handle.
		/// </summary>
		protected virtual void Dispose(bool disposing) {
			lock(this) {
				if(swigCPtr.Handle != IntPtr.Zero) {
					if (swigCMemOwn) {
						swigCMemOwn = false;
						InstancePINVOKE.delete_std_ParameterVector(swigCPtr);
					}
					swigCPtr = new HandleRef(null, IntPtr.Zero);
				}
			}
		}

		/// <summary>
		/// Starts from an empty owned vector and adds each element; the typed foreach casts, so a
		/// non-Parameter element throws InvalidCastException.
		/// </summary>
		public ParameterVector(IEnumerable c) : this() {
			if (c == null)
				throw new ArgumentNullException("c");
			foreach (global::SyvaTro.SharedCalculator.Golf.Tracy.Parameter element in c) {
				this.Add(element);
			}
		}

		public ParameterVector(IEnumerable<global::SyvaTro.SharedCalculator.Golf.Tracy.Parameter> c) : this() {
			if (c == null)
				throw new ArgumentNullException("c");
			foreach (global::SyvaTro.SharedCalculator.Golf.Tracy.Parameter element in c) {
				this.Add(element);
			}
		}

		public bool IsFixedSize {
			get {
				return false;
			}
		}

		public bool IsReadOnly {
			get {
				return false;
			}
		}

		/// <summary>
		/// The getter wraps the element with ownership false, so disposing the result never frees
		/// native memory; the setter passes the value's handle, or a zero handle for null.
		/// </summary>
		public global::SyvaTro.SharedCalculator.Golf.Tracy.Parameter this[int index]  {
			get {
				return getitem(index);
			}
			set {
				setitem(index, value);
			}
		}

		/// <summary>
		/// The setter rejects values below the current Count and otherwise reserves; e.g. with
		/// Count 3, value 10 calls reserve(10) and value 2 throws ArgumentOutOfRangeException.
		/// </summary>
		public int Capacity {
			get {
				return (int)capacity();
			}
			set {
				if (value < size())
					throw new ArgumentOutOfRangeException("Capacity");
				reserve((uint)value);
			}
		}

		public int Count {
			get {
				return (int)size();
			}
		}

		public bool IsSynchronized {
			get {
				return false;
			}
		}

		public void CopyTo(global::SyvaTro.SharedCalculator.Golf.Tracy.Parameter[] array) {
			CopyTo(0, array, 0, this.Count);
		}

		public void CopyTo(global::SyvaTro.SharedCalculator.Golf.Tracy.Parameter[] array, int arrayIndex) {
			CopyTo(0, array, arrayIndex, this.Count);
		}

		/// <summary>
		/// All arguments are checked before anything is written; e.g. index 2 with count 3 on a
		/// Count of 4 throws, because 2+3 &gt; 4.
		/// </summary>
		public void CopyTo(int index, global::SyvaTro.SharedCalculator.Golf.Tracy.Parameter[] array, int arrayIndex, int count) {
			if (array == null)
				throw new ArgumentNullException("array");
			if (index < 0)
				throw new ArgumentOutOfRangeException("index", "Value is less than zero");
			if (arrayIndex < 0)
				throw new ArgumentOutOfRangeException("arrayIndex", "Value is less than zero");
			if (count < 0)
				throw new ArgumentOutOfRangeException("count", "Value is less than zero");
			if (array.Rank > 1)
				throw new ArgumentException("Multi dimensional array.", "array");
			if (index+count > this.Count || arrayIndex+count > array.Length)
				throw new ArgumentException("Number of elements to copy is too large.");
			// Each slot receives a wrapper made with ownership true, from getitemcopy rather than
			// the indexer.
			for (int i=0; i<count; i++)
				array.SetValue(getitemcopy(index+i), arrayIndex+i);
		}

		/// <summary>
		/// The array is sized from Count at the moment of the call and filled by the owning-copy
		/// path of CopyTo.
		/// </summary>
		public global::SyvaTro.SharedCalculator.Golf.Tracy.Parameter[] ToArray() {
			global::SyvaTro.SharedCalculator.Golf.Tracy.Parameter[] array = new global::SyvaTro.SharedCalculator.Golf.Tracy.Parameter[this.Count];
			this.CopyTo(array);
			return array;
		}

		IEnumerator<global::SyvaTro.SharedCalculator.Golf.Tracy.Parameter> System.Collections.Generic.IEnumerable<global::SyvaTro.SharedCalculator.Golf.Tracy.Parameter>.GetEnumerator() {
			return new ParameterVectorEnumerator(this);
		}
		
		IEnumerator IEnumerable.GetEnumerator() {
			return new ParameterVectorEnumerator(this);
		}

		/// <summary>
		/// This public typed overload lets foreach use the enumerator without boxing through an
		/// interface; the two interface versions return the same type.
		/// </summary>
		public ParameterVectorEnumerator GetEnumerator() {
			return new ParameterVectorEnumerator(this);
		}

		/// <summary>
		/// Records Count when created and treats any later change in Count as a modification of the
		/// collection.
		/// </summary>
		public sealed class ParameterVectorEnumerator : IEnumerator, IEnumerator<global::SyvaTro.SharedCalculator.Golf.Tracy.Parameter> {
			private ParameterVector collectionRef;
			private int currentIndex;
			private object currentObject;
			/// <summary>
			/// Count captured at creation; MoveNext and Reset compare against it.
			/// </summary>
			private int currentSize;

			public ParameterVectorEnumerator(ParameterVector collection) {
				collectionRef = collection;
				currentIndex = -1;
				currentObject = null;
				currentSize = collectionRef.Count;
			}

			/// <summary>
			/// Throws before the first MoveNext, past the end, or after a MoveNext that failed
			/// because of a size change, which leaves currentObject null.
			/// </summary>
			public global::SyvaTro.SharedCalculator.Golf.Tracy.Parameter Current {
				get {
					if (currentIndex == -1)
						throw new InvalidOperationException("Enumeration not started.");
					if (currentIndex > currentSize - 1)
						throw new InvalidOperationException("Enumeration finished.");
					if (currentObject == null)
						throw new InvalidOperationException("Collection modified.");
					return (global::SyvaTro.SharedCalculator.Golf.Tracy.Parameter)currentObject;
				}
			}

			object IEnumerator.Current {
				get {
					return Current;
				}
			}

			/// <summary>
			/// Moves only while the next index is in range and Count still equals the captured
			/// size; e.g. captured 3, an Add making Count 4 makes MoveNext return false rather than
			/// throw.
			/// </summary>
			public bool MoveNext() {
				int size = collectionRef.Count;
				bool moveOkay = (currentIndex+1 < size) && (size == currentSize);
				if (moveOkay) {
					currentIndex++;
					// Read through the indexer, so Current is a non-owning wrapper.
					currentObject = collectionRef[currentIndex];
				} else {
					currentObject = null;
				}
				return moveOkay;
			}

			/// <summary>
			/// Rewinds first and then throws if Count changed, so the enumerator is rewound but
			/// MoveNext keeps returning false.
			/// </summary>
			public void Reset() {
				currentIndex = -1;
				currentObject = null;
				if (collectionRef.Count != currentSize) {
					throw new InvalidOperationException("Collection modified.");
				}
			}

            /// <summary>
            /// Only clears the position; the vector is left untouched.
            /// </summary>
            public void Dispose() {
                currentIndex = -1;
                currentObject = null;
            }
		}

		public void Clear() {
			InstancePINVOKE.std_ParameterVector_Clear(swigCPtr);
			// Rethrows any exception the native side recorded during the call; the same check
			// follows every native call below.
			if (InstancePINVOKE.SWIGPendingException.Pending) throw InstancePINVOKE.SWIGPendingException.Retrieve();
		}

		public void Add(global::SyvaTro.SharedCalculator.Golf.Tracy.Parameter x) {
			InstancePINVOKE.std_ParameterVector_Add(swigCPtr, global::SyvaTro.SharedCalculator.Golf.Tracy.Parameter.getCPtr(x));
			if (InstancePINVOKE.SWIGPendingException.Pending) throw InstancePINVOKE.SWIGPendingException.Retrieve();
		}

		/// <summary>
		/// The unsigned native count; Count and Capacity cast it to int.
		/// </summary>
		private uint size() {
			uint ret = InstancePINVOKE.std_ParameterVector_size(swigCPtr);
			if (InstancePINVOKE.SWIGPendingException.Pending) throw InstancePINVOKE.SWIGPendingException.Retrieve();
			return ret;
		}

		private uint capacity() {
			uint ret = InstancePINVOKE.std_ParameterVector_capacity(swigCPtr);
			if (InstancePINVOKE.SWIGPendingException.Pending) throw InstancePINVOKE.SWIGPendingException.Retrieve();
			return ret;
		}

		/// <summary>
		/// Called only from the Capacity setter, after its lower-bound check.
		/// </summary>
		private void reserve(uint n) {
			InstancePINVOKE.std_ParameterVector_reserve(swigCPtr, n);
			if (InstancePINVOKE.SWIGPendingException.Pending) throw InstancePINVOKE.SWIGPendingException.Retrieve();
		}

		/// <summary>
		/// The native vector is created before the chained constructor runs, and this wrapper owns
		/// it.
		/// </summary>
		public ParameterVector() : this(InstancePINVOKE.new_std_ParameterVector__SWIG_0(), true) {
			if (InstancePINVOKE.SWIGPendingException.Pending) throw InstancePINVOKE.SWIGPendingException.Retrieve();
		}

		/// <summary>
		/// Copies other into a new owned native vector; a null other is passed as a zero pointer.
		/// </summary>
		public ParameterVector(ParameterVector other) : this(InstancePINVOKE.new_std_ParameterVector__SWIG_1(ParameterVector.getCPtr(other)), true) {
			if (InstancePINVOKE.SWIGPendingException.Pending) throw InstancePINVOKE.SWIGPendingException.Retrieve();
		}

		/// <summary>
		/// capacity is passed to the native constructor without a check here; the result is owned.
		/// </summary>
		public ParameterVector(int capacity) : this(InstancePINVOKE.new_std_ParameterVector__SWIG_2(capacity), true) {
			if (InstancePINVOKE.SWIGPendingException.Pending) throw InstancePINVOKE.SWIGPendingException.Retrieve();
		}

		/// <summary>
		/// Wrapper made with ownership true, so disposing it frees its own native element.
		/// </summary>
		private global::SyvaTro.SharedCalculator.Golf.Tracy.Parameter getitemcopy(int index) {
			global::SyvaTro.SharedCalculator.Golf.Tracy.Parameter ret = new global::SyvaTro.SharedCalculator.Golf.Tracy.Parameter(InstancePINVOKE.std_ParameterVector_getitemcopy(swigCPtr, index), true);
			if (InstancePINVOKE.SWIGPendingException.Pending) throw InstancePINVOKE.SWIGPendingException.Retrieve();
			return ret;
		}

		/// <summary>
		/// Wrapper made with ownership false; disposing it leaves the element in place.
		/// </summary>
		private global::SyvaTro.SharedCalculator.Golf.Tracy.Parameter getitem(int index) {
			global::SyvaTro.SharedCalculator.Golf.Tracy.Parameter ret = new global::SyvaTro.SharedCalculator.Golf.Tracy.Parameter(InstancePINVOKE.std_ParameterVector_getitem(swigCPtr, index), false);
			if (InstancePINVOKE.SWIGPendingException.Pending) throw InstancePINVOKE.SWIGPendingException.Retrieve();
			return ret;
		}

		private void setitem(int index, global::SyvaTro.SharedCalculator.Golf.Tracy.Parameter val) {
			InstancePINVOKE.std_ParameterVector_setitem(swigCPtr, index, global::SyvaTro.SharedCalculator.Golf.Tracy.Parameter.getCPtr(val));
			if (InstancePINVOKE.SWIGPendingException.Pending) throw InstancePINVOKE.SWIGPendingException.Retrieve();
		}

		public void AddRange(ParameterVector values) {
			InstancePINVOKE.std_ParameterVector_AddRange(swigCPtr, ParameterVector.getCPtr(values));
			if (InstancePINVOKE.SWIGPendingException.Pending) throw InstancePINVOKE.SWIGPendingException.Retrieve();
		}

		/// <summary>
		/// Returns a new owned vector, or null when the native call returns a zero pointer.
		/// </summary>
		public ParameterVector GetRange(int index, int count) {
			IntPtr cPtr = InstancePINVOKE.std_ParameterVector_GetRange(swigCPtr, index, count);
			ParameterVector ret = (cPtr == IntPtr.Zero) ? null : new ParameterVector(cPtr, true);
			if (InstancePINVOKE.SWIGPendingException.Pending) throw InstancePINVOKE.SWIGPendingException.Retrieve();
			return ret;
		}

		public void Insert(int index, global::SyvaTro.SharedCalculator.Golf.Tracy.Parameter x) {
			InstancePINVOKE.std_ParameterVector_Insert(swigCPtr, index, global::SyvaTro.SharedCalculator.Golf.Tracy.Parameter.getCPtr(x));
			if (InstancePINVOKE.SWIGPendingException.Pending) throw InstancePINVOKE.SWIGPendingException.Retrieve();
		}

		public void InsertRange(int index, ParameterVector values) {
			InstancePINVOKE.std_ParameterVector_InsertRange(swigCPtr, index, ParameterVector.getCPtr(values));
			if (InstancePINVOKE.SWIGPendingException.Pending) throw InstancePINVOKE.SWIGPendingException.Retrieve();
		}

		public void RemoveAt(int index) {
			InstancePINVOKE.std_ParameterVector_RemoveAt(swigCPtr, index);
			if (InstancePINVOKE.SWIGPendingException.Pending) throw InstancePINVOKE.SWIGPendingException.Retrieve();
		}

		public void RemoveRange(int index, int count) {
			InstancePINVOKE.std_ParameterVector_RemoveRange(swigCPtr, index, count);
			if (InstancePINVOKE.SWIGPendingException.Pending) throw InstancePINVOKE.SWIGPendingException.Retrieve();
		}

		/// <summary>
		/// Builds a new owned vector from value and count; returns null if the native call returns
		/// a zero pointer.
		/// </summary>
		public static ParameterVector Repeat(global::SyvaTro.SharedCalculator.Golf.Tracy.Parameter value, int count) {
			IntPtr cPtr = InstancePINVOKE.std_ParameterVector_Repeat(global::SyvaTro.SharedCalculator.Golf.Tracy.Parameter.getCPtr(value), count);
			ParameterVector ret = (cPtr == IntPtr.Zero) ? null : new ParameterVector(cPtr, true);
			if (InstancePINVOKE.SWIGPendingException.Pending) throw InstancePINVOKE.SWIGPendingException.Retrieve();
			return ret;
		}

		public void Reverse() {
			InstancePINVOKE.std_ParameterVector_Reverse__SWIG_0(swigCPtr);
			if (InstancePINVOKE.SWIGPendingException.Pending) throw InstancePINVOKE.SWIGPendingException.Retrieve();
		}

		public void Reverse(int index, int count) {
			InstancePINVOKE.std_ParameterVector_Reverse__SWIG_1(swigCPtr, index, count);
			if (InstancePINVOKE.SWIGPendingException.Pending) throw InstancePINVOKE.SWIGPendingException.Retrieve();
		}

		/// <summary>
		/// No bounds are checked here; any error from the native side comes back through the
		/// pending-exception check.
		/// </summary>
		public void SetRange(int index, ParameterVector values) {
			InstancePINVOKE.std_ParameterVector_SetRange(swigCPtr, index, ParameterVector.getCPtr(values));
			if (InstancePINVOKE.SWIGPendingException.Pending) throw InstancePINVOKE.SWIGPendingException.Retrieve();
		}
    }
}
