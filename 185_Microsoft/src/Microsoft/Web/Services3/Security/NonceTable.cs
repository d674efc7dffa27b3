/*
 * Rejects nonces seen before within a time window: Process purges expired entries, throws if the
 * nonce is still recorded, and otherwise records it with an expiry time. The hashtable gives fast
 * lookup, while the list in insertion order lets Purge drop expired entries from the front; both
 * are changed only under one lock.
 */
using System;
using System.Collections;

using Microsoft.Web.Services3.Configuration;

namespace Microsoft.Web.Services3.Security {
    internal class NonceTable {
        private TimeSpan _replayWindow;
        Hashtable _table;
        ArrayList _orderedList;

        public NonceTable(TimeSpan replayWindow) {
            _replayWindow = replayWindow;
            _table = new Hashtable();
            _orderedList = new ArrayList();
        }

        public void Process( string nonceString )
        {
            lock(_table)
            {
                Purge();

                if ( _table.Contains( nonceString ) )
                {
                    throw new InvalidOperationException( SR.GetString("WSE559", nonceString ));
                }

                // Example: a five-minute replay window plus a 300-second tolerance keeps the nonce
                // for ten minutes from now.
                DateTime expiration = 
                    DateTime.UtcNow + _replayWindow + WebServicesConfiguration.SecurityConfiguration.TimeToleranceInSeconds;
                _table.Add( nonceString, null ); // insert the nonce as a key with no data
                _orderedList.Add( new NonceTableEntry( nonceString, expiration ) );
            }
        }

        void Purge() 
        {
            // Purge stops at the first unexpired entry, which relies on list order matching expiry
            // order; that holds while the window and tolerance stay the same, since each entry
            // adds them to the current time.
            int index = _orderedList.Count;  // start by assuming that the ordered list will be empty at the end
            for ( int i = 0; i < _orderedList.Count; i++ )
            {
                NonceTableEntry entry = (NonceTableEntry) _orderedList[i];
                if ( entry.IsExpired )
                {
                    _table.Remove( entry.Nonce );
                }
                else
                {
                    index = i;  // found the first unexpired nonce, everything from this point on is unexpired
                    break;
                }
            }

            // Remove the expired nonces from the list
            if ( index > 0 ) // avoids the case where nothing has expired
            {
                _orderedList.RemoveRange( 0, index );
            }
        }

        private class NonceTableEntry 
        {
            private string _nonce;
            private DateTime _expirationTime = DateTime.MaxValue;

            public NonceTableEntry( string nonce, DateTime expirationTime ) 
            {
                _nonce = nonce;
                _expirationTime = expirationTime;
                
            }

            public string Nonce 
            {
                get 
                {
                    return _nonce;
                }
            }

            public bool IsExpired 
            {
                get
                {
                    return ( DateTime.UtcNow > _expirationTime );
                }
            }
        }
    }
}
