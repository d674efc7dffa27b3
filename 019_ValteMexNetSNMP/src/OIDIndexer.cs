using System;

namespace ValteMex.Net.SNMP
{
	/// <summary>
	/// This class provides manual iteration capability for the COIDs class..
	/// <note>
	/// This class provides manual iteration capability, and also allows the use of the 'foreach' construct.
	/// </note>
	/// </summary>
	public class OIDIndexer
	{
		private Int32 _index;
		private readonly COIDs _oids;
		/// <summary>
		/// Snapshot of COIDs.changeCount taken at creation; any difference afterwards means the
		/// list was changed under this enumerator.
		/// </summary>
		private readonly Int32 _changeCount; // If OIDs have been added or changed on the object supplied to this object, the count will be off...

		/// <summary>
		/// Returns the current OID value being pointed at in the collection, or throws an exception if not initialized correctly.
		/// </summary>
		public COID Current
		{
			get
			{
				lock (_oids)
				{
					if (this._changeCount != _oids.changeCount)
					{
						throw new InvalidOperationException("OIDs have changed since last call");
					}
					// Before the first MoveNext the index is -1, so Current throws
					// IndexOutOfRangeException.
					if (this._index > -1 && this._index < _oids.Count)
					{
						return _oids.Item(_index);
					}
					throw new IndexOutOfRangeException();
				}
			}
		}

		/// <summary>
		/// Resets the internal pointer for this enumerator class without having to reallocate memory or lose object identity
		/// </summary>
		public void Reset()
		{
			lock (_oids)
			{
				if (_changeCount != _oids.changeCount)
				{
					throw new InvalidOperationException();
				}

				_index = -1;
			}
		}

		/// <summary>
		/// Moves the internal pointer to the next item in the list. Returns true if there is an item to evaluate.
		/// </summary>
		public bool MoveNext()
		{
			lock (_oids)
			{
				if (_changeCount != _oids.changeCount)
				{
					throw new InvalidOperationException();
				}
				this._index++;
			}
			// Count is read after the lock is released, so a concurrent change can slip in before
			// this result is returned.
			return (_index < _oids.Count);
		}

		/// <summary>
		/// This is an internal use only constructor - It allows no initialization.
		/// </summary>
		internal OIDIndexer()
		{
			// Leaves _oids null, so any later call on this instance throws NullReferenceException.
			_index = -1;
		}

		/// <summary>
		///This constructor is for internal use only by the COIDs object. It inits the internal state and records the change count
		///of the OIDs object so that changes made during the enumeration are detected.
		///</summary>
		internal OIDIndexer(COIDs OIDs)
		{
			_index = -1;
			_oids = OIDs;
			_changeCount = OIDs.changeCount;
		}
	}
}
