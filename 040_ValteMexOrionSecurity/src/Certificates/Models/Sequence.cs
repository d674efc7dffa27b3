/*
 * A DER SEQUENCE whose children are written in insertion order under tag 0x30 (0x10 plus the
 * constructed bit). Add together with IEnumerable lets callers build nested trees with collection
 * initializers, as GetPrivateKeyPkcs8Bytes does. Children are encoded into a buffer first so the
 * total length can precede them.
 */
using System.Collections;
using System.Collections.Generic;
using System.IO;

namespace ValteMex.Orion.Security.Certificates.Models
{
    internal class Sequence : Value, IEnumerable<Value>
    {
        public List<Value> Values { get; set; }

        public Sequence()
        {
            Values = new List<Value>();
        }

        public void Add(Value value)
        {
            Values.Add(value);
        }

        public override void WriteTo(BinaryWriter writer)
        {
            WriteType(writer, UniversalClass.Sequence, true);
            var bytes = IntoBuffer(w =>
            {
                Values.ForEach(v => v.WriteTo(w));
            });
            WriteLength(writer, bytes.Length);
            writer.Write(bytes);
        }

        public IEnumerator<Value> GetEnumerator()
        {
            return Values.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }
}
