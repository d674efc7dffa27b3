using System;

namespace ValteMex.Diags.Extensions.Common
{
	/// <summary>
	/// This object represents a unique key based on <see cref="FileExtension"/> and <see cref="XmlElementName"/>.
	/// This key is used to provide a task implementation instance for task description.
	/// </summary>
	public class TaskServiceKey : IEquatable<TaskServiceKey>
	{
		private Tuple<string, string> tuple;

		/// <summary>
		/// Leaves the key empty; Equals, GetHashCode and both setters then throw
		/// NullReferenceException until the other constructor has been used.
		/// </summary>
		public TaskServiceKey() { }

		public TaskServiceKey(string fileExtension, string xmlElementName)
		{
			// Both parts are lowercased with the invariant culture, so ".Diagnostics" and
			// ".diagnostics" make the same key; null for either throws.
			this.tuple = new Tuple<string, string>(fileExtension.ToLowerInvariant(), xmlElementName.ToLowerInvariant());
		}

		/// <summary>
		/// File extension of diagnostics file [e.g. ".diagnostics"] that task description is in.
		/// </summary>
		public string FileExtension
		{
			get { return this.tuple.Item1; }
			// Each setter replaces the tuple, so a key already used in a dictionary will hash
			// differently after a change.
			set { this.tuple = new Tuple<string, string>(value.ToLowerInvariant(), this.tuple.Item2); }
		}

		/// <summary>
		/// Name of XML element which signifies a task (e.g. "EseFileToolTask").
		/// </summary>
		public string XmlElementName
		{
			get { return this.tuple.Item2; }
			set { this.tuple = new Tuple<string, string>(this.tuple.Item1, value.ToLowerInvariant()); }
		}

		public override bool Equals(object obj)
		{
			var other = obj as TaskServiceKey;
			return other != null && this.tuple.Equals(other.tuple);
		}

		public bool Equals(TaskServiceKey other)
		{
			// Throws NullReferenceException when other is null, unlike the object overload, which
			// returns false.
			return this.tuple.Equals(other.tuple);
		}

		public override int GetHashCode()
		{
			return this.tuple.GetHashCode();
		}

		public override string ToString()
		{
			// For example "filecopytask(.diagnostics)", shown in lowercase because both parts are
			// stored lowercased.
			return this.XmlElementName + '(' + this.FileExtension + ')';
		}
	}
}
