/*
 * Exposes a native vector of PlayerInWall objects as a .NET list. The wrapper holds a handle to
 * the vector and forwards indexing, insertion, removal, range edits and capacity changes to
 * InstancePINVOKE functions. After each native call it checks
 * InstancePINVOKE.SWIGPendingException, so native errors become .NET exceptions at the point of
 * the call. Ownership is tracked by a flag that tells Dispose and the finalizer whether to delete
 * the vector. The indexer yields non-owning element wrappers, and CopyTo and ToArray yield owning
 * ones. Enumeration is index-based, using a nested enumerator that ends early if Count changes.
 */
using System;
using System.Runtime.InteropServices;
using System.Collections;
using System.Collections.Generic;

namespace SyvaTro.SharedCalculator.std {
	public class PlayerInWallVector : IDisposable, IEnumerable, IEnumerable<global::SyvaTro.SharedCalculator.Football.PlayerInWall> {
		/// <summary>
		/// Native vector handle used by every call; zeroed once disposed.
		/// </summary>
		private HandleRef swigCPtr;
		/// <summary>
		/// Whether this wrapper deletes the native vector on disposal; reset to false before
		/// deleting, so the delete cannot run twice.
		/// </summary>
		protected bool swigCMemOwn;
    
		/// <summary>
		/// Adopts a native pointer; ownership follows cMemoryOwn, and only an owning wrapper
		/// deletes the vector when disposed.
		/// </summary>
		internal PlayerInWallVector(IntPtr cPtr, bool cMemoryOwn) {
			swigCMemOwn = cMemoryOwn;
			swigCPtr = new HandleRef(this, cPtr);
		}

		/// <summary>
		/// Returns the handle for native calls; a null obj yields a zero handle, so native code
		/// receives a null pointer.
		/// </summary>
		internal static HandleRef getCPtr(PlayerInWallVector obj) {
			return (obj == null) ? new HandleRef(null, IntPtr.Zero) : obj.swigCPtr;
		}

		/// <summary>
		/// Runs only when Dispose was never called, since Dispose suppresses finalization.
		/// </summary>
		~PlayerInWallVector() {
			Dispose(false);
		}

		public void Dispose() {
			Dispose(true);
			GC.SuppressFinalize(this);
		}

		/// <summary>
		/// Guarded by a lock so that Dispose and the finalizer cannot both delete the vector; a
		/// non-owning wrapper just forgets its handle.
		/// </summary>
		protected virtual void Dispose(bool disposing) {
			lock(this) {
				if(swigCPtr.Handle != IntPtr.Zero) {
					if (swigCMemOwn) {
						swigCMemOwn = false;
						InstancePINVOKE.delete_std_PlayerInWallVector(swigCPtr);
					}
					swigCPtr = new HandleRef(null, IntPtr.Zero);
				}
			}
		}

		/// <summary>
		/// Creates an empty owned vector and appends each element in order; an element that is not
		/// a PlayerInWall fails the foreach cast with InvalidCastException.
		/// </summary>
		public PlayerInWallVector(IEnumerable c) : this() {
			if (c == null)
				throw new ArgumentNullException("c");
			foreach (global::SyvaTro.SharedCalculator.Football.PlayerInWall element in c) {
				this.Add(element);
			}
		}

		public PlayerInWallVector(IEnumerable<global::SyvaTro.SharedCalculator.Football.PlayerInWall> c) : this() {
			if (c == null)
				throw new ArgumentNullException("c");
			foreach (global::SyvaTro.SharedCalculator.Football.PlayerInWall element in c) {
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
		/// Get wraps the stored element with ownership false, so the result never frees native
		/// memory when disposed; set passes the value's handle, which is zero for null.
		/// </summary>
		public global::SyvaTro.SharedCalculator.Football.PlayerInWall this[int index]  {
			get {
				return getitem(index);
			}
			set {
				setitem(index, value);
			}
		}

		/// <summary>
		/// Setting below the current Count throws; e.g. with Count 5, value 8 reserves 8 and value
		/// 4 throws ArgumentOutOfRangeException.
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

		public void CopyTo(global::SyvaTro.SharedCalculator.Football.PlayerInWall[] array) {
			CopyTo(0, array, 0, this.Count);
		}

		public void CopyTo(global::SyvaTro.SharedCalculator.Football.PlayerInWall[] array, int arrayIndex) {
			CopyTo(0, array, arrayIndex, this.Count);
		}

		/// <summary>
		/// Validates everything before writing; e.g. arrayIndex 1 and count 4 into an array of
		/// length 4 throws, since 1+4 &gt; 4.
		/// </summary>
		public void CopyTo(int index, global::SyvaTro.SharedCalculator.Football.PlayerInWall[] array, int arrayIndex, int count) {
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
			// Fills each slot through getitemcopy, so every array entry owns its wrapper.
			for (int i=0; i<count; i++)
				array.SetValue(getitemcopy(index+i), arrayIndex+i);
		}

		/// <summary>
		/// Takes Count once to size the array, then copies owning wrappers into it.
		/// </summary>
		public global::SyvaTro.SharedCalculator.Football.PlayerInWall[] ToArray() {
			global::SyvaTro.SharedCalculator.Football.PlayerInWall[] array = new global::SyvaTro.SharedCalculator.Football.PlayerInWall[this.Count];
			this.CopyTo(array);
			return array;
		}

		IEnumerator<global::SyvaTro.SharedCalculator.Football.PlayerInWall> System.Collections.Generic.IEnumerable<global::SyvaTro.SharedCalculator.Football.PlayerInWall>.GetEnumerator() {
			return new PlayerInWallVectorEnumerator(this);
		}
		
		IEnumerator IEnumerable.GetEnumerator() {
			return new PlayerInWallVectorEnumerator(this);
		}

		/// <summary>
		/// The typed public overload serves foreach directly; both interface overloads hand back
		/// the same enumerator type.
		/// </summary>
		public PlayerInWallVectorEnumerator GetEnumerator() {
			return new PlayerInWallVectorEnumerator(this);
		}

		/// <summary>
		/// Walks the vector by index and compares Count with the value captured at construction to
		/// detect changes.
		/// </summary>
		public sealed class PlayerInWallVectorEnumerator : IEnumerator, IEnumerator<global::SyvaTro.SharedCalculator.Football.PlayerInWall> {
			private PlayerInWallVector collectionRef;
			private int currentIndex;
			private object currentObject;
			/// <summary>
			/// Size captured when the enumerator was made.
			/// </summary>
			private int currentSize;

			public PlayerInWallVectorEnumerator(PlayerInWallVector collection) {
				collectionRef = collection;
				currentIndex = -1;
				currentObject = null;
				currentSize = collectionRef.Count;
			}

			/// <summary>
			/// Throws when called before MoveNext, past the last element, or after MoveNext stopped
			/// because the size changed, since currentObject is null in that case.
			/// </summary>
			public global::SyvaTro.SharedCalculator.Football.PlayerInWall Current {
				get {
					if (currentIndex == -1)
						throw new InvalidOperationException("Enumeration not started.");
					if (currentIndex > currentSize - 1)
						throw new InvalidOperationException("Enumeration finished.");
					if (currentObject == null)
						throw new InvalidOperationException("Collection modified.");
					return (global::SyvaTro.SharedCalculator.Football.PlayerInWall)currentObject;
				}
			}

			object IEnumerator.Current {
				get {
					return Current;
				}
			}

			/// <summary>
			/// Advances only if the next index is below Count and Count equals the captured size;
			/// e.g. captured 2, after a RemoveAt leaves Count 1, MoveNext returns false.
			/// </summary>
			public bool MoveNext() {
				int size = collectionRef.Count;
				bool moveOkay = (currentIndex+1 < size) && (size == currentSize);
				if (moveOkay) {
					currentIndex++;
					// Uses the indexer, so Current holds a non-owning wrapper.
					currentObject = collectionRef[currentIndex];
				} else {
					currentObject = null;
				}
				return moveOkay;
			}

			/// <summary>
			/// Clears position before comparing sizes, so a changed vector leaves the enumerator
			/// rewound, with MoveNext returning false.
			/// </summary>
			public void Reset() {
				currentIndex = -1;
				currentObject = null;
				if (collectionRef.Count != currentSize) {
					throw new InvalidOperationException("Collection modified.");
				}
			}

            /// <summary>
            /// Resets only the enumerator's own state.
            /// </summary>
            public void Dispose() {
                currentIndex = -1;
                currentObject = null;
            }
		}

		public void Clear() {
			InstancePINVOKE.std_PlayerInWallVector_Clear(swigCPtr);
			// Turns an error recorded by the native side into a thrown exception; each later
			// native call repeats this check.
			if (InstancePINVOKE.SWIGPendingException.Pending) throw InstancePINVOKE.SWIGPendingException.Retrieve();
		}

		public void Add(global::SyvaTro.SharedCalculator.Football.PlayerInWall x) {
			InstancePINVOKE.std_PlayerInWallVector_Add(swigCPtr, global::SyvaTro.SharedCalculator.Football.PlayerInWall.getCPtr(x));
			if (InstancePINVOKE.SWIGPendingException.Pending) throw InstancePINVOKE.SWIGPendingException.Retrieve();
		}

		/// <summary>
		/// Native count as uint; the public properties convert it to int.
		/// </summary>
		private uint size() {
			uint ret = InstancePINVOKE.std_PlayerInWallVector_size(swigCPtr);
			if (InstancePINVOKE.SWIGPendingException.Pending) throw InstancePINVOKE.SWIGPendingException.Retrieve();
			return ret;
		}

		private uint capacity() {
			uint ret = InstancePINVOKE.std_PlayerInWallVector_capacity(swigCPtr);
			if (InstancePINVOKE.SWIGPendingException.Pending) throw InstancePINVOKE.SWIGPendingException.Retrieve();
			return ret;
		}

		/// <summary>
		/// Used only by the Capacity setter, which has already rejected values below Count.
		/// </summary>
		private void reserve(uint n) {
			InstancePINVOKE.std_PlayerInWallVector_reserve(swigCPtr, n);
			if (InstancePINVOKE.SWIGPendingException.Pending) throw InstancePINVOKE.SWIGPendingException.Retrieve();
		}

		/// <summary>
		/// Native construction happens first, and the result is owned by this wrapper.
		/// </summary>
		public PlayerInWallVector() : this(InstancePINVOKE.new_std_PlayerInWallVector__SWIG_0(), true) {
			if (InstancePINVOKE.SWIGPendingException.Pending) throw InstancePINVOKE.SWIGPendingException.Retrieve();
		}

		/// <summary>
		/// Copy-constructs an owned native vector from other; null other becomes a zero pointer.
		/// </summary>
		public PlayerInWallVector(PlayerInWallVector other) : this(InstancePINVOKE.new_std_PlayerInWallVector__SWIG_1(PlayerInWallVector.getCPtr(other)), true) {
			if (InstancePINVOKE.SWIGPendingException.Pending) throw InstancePINVOKE.SWIGPendingException.Retrieve();
		}

		/// <summary>
		/// capacity reaches the native constructor unchecked; the new vector is owned.
		/// </summary>
		public PlayerInWallVector(int capacity) : this(InstancePINVOKE.new_std_PlayerInWallVector__SWIG_2(capacity), true) {
			if (InstancePINVOKE.SWIGPendingException.Pending) throw InstancePINVOKE.SWIGPendingException.Retrieve();
		}

		/// <summary>
		/// Made with ownership true; disposing it frees this element wrapper's native memory.
		/// </summary>
		private global::SyvaTro.SharedCalculator.Football.PlayerInWall getitemcopy(int index) {
			global::SyvaTro.SharedCalculator.Football.PlayerInWall ret = new global::SyvaTro.SharedCalculator.Football.PlayerInWall(InstancePINVOKE.std_PlayerInWallVector_getitemcopy(swigCPtr, index), true);
			if (InstancePINVOKE.SWIGPendingException.Pending) throw InstancePINVOKE.SWIGPendingException.Retrieve();
			return ret;
		}

		/// <summary>
		/// Made with ownership false; disposing it does not touch the stored element.
		/// </summary>
		private global::SyvaTro.SharedCalculator.Football.PlayerInWall getitem(int index) {
			global::SyvaTro.SharedCalculator.Football.PlayerInWall ret = new global::SyvaTro.SharedCalculator.Football.PlayerInWall(InstancePINVOKE.std_PlayerInWallVector_getitem(swigCPtr, index), false);
			if (InstancePINVOKE.SWIGPendingException.Pending) throw InstancePINVOKE.SWIGPendingException.Retrieve();
			return ret;
		}

		private void setitem(int index, global::SyvaTro.SharedCalculator.Football.PlayerInWall val) {
			InstancePINVOKE.std_PlayerInWallVector_setitem(swigCPtr, index, global::SyvaTro.SharedCalculator.Football.PlayerInWall.getCPtr(val));
			if (InstancePINVOKE.SWIGPendingException.Pending) throw InstancePINVOKE.SWIGPendingException.Retrieve();
		}

		public void AddRange(PlayerInWallVector values) {
			InstancePINVOKE.std_PlayerInWallVector_AddRange(swigCPtr, PlayerInWallVector.getCPtr(values));
			if (InstancePINVOKE.SWIGPendingException.Pending) throw InstancePINVOKE.SWIGPendingException.Retrieve();
		}

		/// <summary>
		/// New owned vector for the range, or null when the native side returns a zero pointer.
		/// </summary>
		public PlayerInWallVector GetRange(int index, int count) {
			IntPtr cPtr = InstancePINVOKE.std_PlayerInWallVector_GetRange(swigCPtr, index, count);
			PlayerInWallVector ret = (cPtr == IntPtr.Zero) ? null : new PlayerInWallVector(cPtr, true);
			if (InstancePINVOKE.SWIGPendingException.Pending) throw InstancePINVOKE.SWIGPendingException.Retrieve();
			return ret;
		}

		public void Insert(int index, global::SyvaTro.SharedCalculator.Football.PlayerInWall x) {
			InstancePINVOKE.std_PlayerInWallVector_Insert(swigCPtr, index, global::SyvaTro.SharedCalculator.Football.PlayerInWall.getCPtr(x));
			if (InstancePINVOKE.SWIGPendingException.Pending) throw InstancePINVOKE.SWIGPendingException.Retrieve();
		}

		public void InsertRange(int index, PlayerInWallVector values) {
			InstancePINVOKE.std_PlayerInWallVector_InsertRange(swigCPtr, index, PlayerInWallVector.getCPtr(values));
			if (InstancePINVOKE.SWIGPendingException.Pending) throw InstancePINVOKE.SWIGPendingException.Retrieve();
		}

		public void RemoveAt(int index) {
			InstancePINVOKE.std_PlayerInWallVector_RemoveAt(swigCPtr, index);
			if (InstancePINVOKE.SWIGPendingException.Pending) throw InstancePINVOKE.SWIGPendingException.Retrieve();
		}

		public void RemoveRange(int index, int count) {
			InstancePINVOKE.std_PlayerInWallVector_RemoveRange(swigCPtr, index, count);
			if (InstancePINVOKE.SWIGPendingException.Pending) throw InstancePINVOKE.SWIGPendingException.Retrieve();
		}

		/// <summary>
		/// Produces a new owned vector from value and count; null if the native call returns a zero
		/// pointer.
		/// </summary>
		public static PlayerInWallVector Repeat(global::SyvaTro.SharedCalculator.Football.PlayerInWall value, int count) {
			IntPtr cPtr = InstancePINVOKE.std_PlayerInWallVector_Repeat(global::SyvaTro.SharedCalculator.Football.PlayerInWall.getCPtr(value), count);
			PlayerInWallVector ret = (cPtr == IntPtr.Zero) ? null : new PlayerInWallVector(cPtr, true);
			if (InstancePINVOKE.SWIGPendingException.Pending) throw InstancePINVOKE.SWIGPendingException.Retrieve();
			return ret;
		}

		public void Reverse() {
			InstancePINVOKE.std_PlayerInWallVector_Reverse__SWIG_0(swigCPtr);
			if (InstancePINVOKE.SWIGPendingException.Pending) throw InstancePINVOKE.SWIGPendingException.Retrieve();
		}

		public void Reverse(int index, int count) {
			InstancePINVOKE.std_PlayerInWallVector_Reverse__SWIG_1(swigCPtr, index, count);
			if (InstancePINVOKE.SWIGPendingException.Pending) throw InstancePINVOKE.SWIGPendingException.Retrieve();
		}

		/// <summary>
		/// Bounds are not checked on this side; native errors arrive through the pending-exception
		/// check.
		/// </summary>
		public void SetRange(int index, PlayerInWallVector values) {
			InstancePINVOKE.std_PlayerInWallVector_SetRange(swigCPtr, index, PlayerInWallVector.getCPtr(values));
			if (InstancePINVOKE.SWIGPendingException.Pending) throw InstancePINVOKE.SWIGPendingException.Retrieve();
		}
    }
}
