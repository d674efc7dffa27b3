/*
 * An exception that carries the application collisions behind a failure, alongside the usual
 * message and inner exception. The constructors that take collisions copy them with ToList, so
 * passing a null sequence throws ArgumentNullException. The other constructors leave
 * ApplicationCollisions as an empty list.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ValteMex.Netflow.Contracts.IPGroups;

namespace ValteMex.Netflow.Common.IPGroupSynchronization.Exceptions
{
	[Serializable]
	public class ApplicationCollisionException : Exception
	{
		public ApplicationCollisionException()
		{
		}

		public ApplicationCollisionException(string message)
			: base(message)
		{
		}

		public ApplicationCollisionException(string message, Exception inner)
			: base(message, inner)
		{
		}

		public ApplicationCollisionException(IEnumerable<ApplicationCollision> applicationCollisions)
		{
			ApplicationCollisions = applicationCollisions.ToList();
		}

		public ApplicationCollisionException(string message, IEnumerable<ApplicationCollision> applicationCollisions)
			: this(message)
		{
			ApplicationCollisions = applicationCollisions.ToList();
		}

		public ApplicationCollisionException(string message, Exception inner, IEnumerable<ApplicationCollision> applicationCollisions)
			: this(message, inner)
		{
			ApplicationCollisions = applicationCollisions.ToList();
		}

		public ICollection<ApplicationCollision> ApplicationCollisions { get; } = new List<ApplicationCollision>();
	}
}
