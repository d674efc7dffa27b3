/*
 * Derives string keys by hashing a source string with SHA-512 and encoding the hash as Base64;
 * subclasses decide what the source is. ValidationKeyWithTimeout uses the current minute,
 * formatted as "<HH:mm>", as its source. Its key therefore changes every minute, and IsValid
 * accepts a key made in any minute from now back through TimeoutInterval minutes.
 */
using System;
using System.Security.Cryptography;
using System.Text;

namespace ValteMex.Orion.Core.Common.Security
{
    public abstract class ValidationKey : IValidationKey
    {
        protected abstract string KeySource();

        protected virtual string GenerateHash(string plainText)
        {
            var hasher = new SHA512CryptoServiceProvider();
            // The source is read as ASCII. The 64-byte hash always encodes to an 88-character
            // string.
            return Convert.ToBase64String(hasher.ComputeHash(new ASCIIEncoding().GetBytes(plainText)));
        }

        public virtual bool IsValid(string key)
        {
            // Comparison is ordinal and case-sensitive against a freshly computed key.
            return key.Equals(this.GetKey(), StringComparison.Ordinal);
        }

        public virtual string GetKey()
        {
            return this.GenerateHash(this.KeySource());
        }
    }

    public class ValidationKeyWithTimeout : ValidationKey
    {
        private readonly Func<DateTime> dateTimeFunc;

        /// <summary>
        /// Default of 2 minutes, which makes IsValid try three minutes: now, one minute ago and two
        /// minutes ago.
        /// </summary>
        private TimeSpan timeoutInterval = TimeSpan.FromMinutes(2);

        public ValidationKeyWithTimeout(Func<DateTime> dateTimeFunc)
        {
            if (dateTimeFunc == null)
            {
                throw new ArgumentNullException("dateTimeFunc");
            }

            this.dateTimeFunc = dateTimeFunc;
        }

        /// <summary>
        /// Uses UTC, so keys made on machines in different time zones match.
        /// </summary>
        public ValidationKeyWithTimeout()
            : this(() => DateTime.UtcNow)
        {
        }

        public TimeSpan TimeoutInterval
        {
            get
            {
                return this.timeoutInterval;
            }

            set
            {
                this.timeoutInterval = value;
            }
        }

        protected override string KeySource()
        {
            return this.KeySourceWithDateTime(0);
        }

        protected string KeySourceWithDateTime(int minuteShift = 0)
        {
            string format = "<{0}>";
            var dateTime = this.dateTimeFunc();
            // Shifts back by whole minutes, e.g. 14:05 with a shift of 2 gives "<14:03>"; only
            // HH:mm is kept, so 00:01 with a shift of 2 gives "<23:59>".
            dateTime = dateTime.AddMinutes(-1 * minuteShift);
            return string.Format(format, dateTime.ToString("HH:mm"));
        }

        public override bool IsValid(string key)
        {
            if (key == null)
            {
                throw new ArgumentNullException("key");
            }

            // Inclusive bound; a fractional interval such as 2.5 minutes still stops at i = 2. The
            // clock is read again on every pass.
            for (var i = 0; i <= this.timeoutInterval.TotalMinutes; i++)
            {
                if (key.Equals(this.GenerateHash(this.KeySourceWithDateTime(i)), StringComparison.Ordinal))
                {
                    return true;
                }
            }

            return false;
        }
    }
}
