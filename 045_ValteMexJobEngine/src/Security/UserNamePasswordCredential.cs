using System;
using System.Runtime.Serialization;
using ValteMex.JobEngine.Serialization;

namespace ValteMex.JobEngine.Security
{
	/// <summary>
	/// Contains username and password.
	/// </summary>
	[DataContract(Name = "UsernamePasswordCredential", Namespace = "http://schemas.valtemex.com/2008/03/jobengine")]
	public sealed class UserNamePasswordCredential : CredentialBase
	{
		private byte[] userName;
		private byte[] password;

		/// <summary>
		/// Returns credential type name.
		/// </summary>
		public override string CredentialType => CredentialTypeUri.UsernamePassword;

		/// <summary>
		/// Initializes a new instance of the <see cref="UserNamePasswordCredential"/> class.
		/// </summary>
		/// <param name="userName">The user name.</param>
		/// <param name="password">The password.</param>
		/// <exception cref="ArgumentNullException">Thrown when <b>userName</b> or <b>password</b> is <b>null</b></exception>
		public UserNamePasswordCredential(string userName, string password)
		{
		    if (userName == null)
		    {
		        throw new ArgumentNullException("userName");
		    }

		    if (password == null)
		    {
		        throw new ArgumentNullException("password");
		    }

		    this.userName = Encrypt(userName);
			this.password = Encrypt(password);
		}

		/// <summary>
		/// Gets or sets user name.
		/// </summary>
		/// <value>The user name.</value>
		[DataMember(Name = "UserName", Order = 1)]
		public string UserName
		{
			get
			{
				return Decrypt(userName);
			}

			set
			{
				this.userName = Encrypt(value);
			}
		}

		/// <summary>
		/// Gets or sets password.
		/// </summary>
		/// <value>The password.</value>
		[DataMember(Name = "Password", Order = 1)]
		public string Password
		{
			get
			{
				return Decrypt(password);
			}

			set
			{
				this.password = Encrypt(value);
			}
		}

		public override bool Equals(object obj)
		{
			if ((obj == null) || !(obj is UserNamePasswordCredential))
			{
				return false;
			}

			var compObj = obj as UserNamePasswordCredential;

			return UserName == compObj.UserName && Password == compObj.Password;
		}

		public static bool operator ==(UserNamePasswordCredential lhs, UserNamePasswordCredential rhs)
		{
			if (ReferenceEquals(rhs, lhs))
			{
				return true;
			}

			if (((object)rhs == null) || ((object)lhs == null))
			{
				return false;
			}

			return lhs.UserName == rhs.UserName && lhs.Password == rhs.Password;
		}

		public static bool operator !=(UserNamePasswordCredential lhs, UserNamePasswordCredential rhs)
		{
			return !(lhs == rhs);
		}

		public override int GetHashCode()
		{
			return UserName.GetHashCode() ^ Password.GetHashCode();
		}

		/// <summary>
		/// Returns serialized object as a string containing XML.
		/// </summary>
		/// <returns>Serialized object as a string containing XML.</returns>
		public override string ToXmlString()
		{
			return SerializationHelper<UserNamePasswordCredential>.ToXmlString(this);
		}
	}
}
