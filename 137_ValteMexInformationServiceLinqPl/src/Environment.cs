/*
 * Maps the Orion.Environment entity to a class with six string properties, and wraps each entity
 * verb and CRUD call as a thin pass-through to SwisEntity. Every property setter hands the new
 * value to SetValue under its property name before storing it in the backing field. The
 * constructor fills propertyMapping with a qualified name for each property. The static verb
 * wrappers pass the entity name, the verb name and the caller's arguments straight to
 * SwisEntity.Invoke. The CRUD methods come in static and instance forms that differ only in which
 * object they pass.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using System.Linq.Expressions;
using ValteMex.InformationService.Linq;
using ValteMex.InformationService.Linq.Plugins;
using ValteMex.InformationService.Linq.Plugins.OLM;
namespace ValteMex.InformationService.Linq.Plugins.OLM.Orion
{
	/// <summary>
	/// The string in EntityAttribute is the same entity name written out by hand in every Invoke
	/// and Create call below, so the copies have to stay identical.
	/// </summary>
	[EntityAttribute("Orion.Environment")]
	public class Environment : ValteMex.InformationService.Linq.Plugins.OLM.System.Entity, ISwisEntity
	{
		/// <summary>
		/// The backing field is written only after SetValue returns, so if SetValue throws, the old
		/// value stays in place; the other fields work the same way.
		/// </summary>
		private string _MachineName;
		
		[PropertyAttribute("MachineName")]
		public string MachineName {
			get	{
				return _MachineName;
			}
			set {
				// SetValue gets the literal name "MachineName", which matches both the
				// PropertyAttribute name and the propertyMapping key; each setter below follows
				// this pattern with its own name.
				SetValue("MachineName", value);
				_MachineName = value;
			}
		}
		
		private string _OSVersion;
		
		[PropertyAttribute("OSVersion")]
		public string OSVersion {
			get	{
				return _OSVersion;
			}
			set {
				SetValue("OSVersion", value);
				_OSVersion = value;
			}
		}
		
		private string _SqlDatabase;
		
		[PropertyAttribute("SqlDatabase")]
		public string SqlDatabase {
			get	{
				return _SqlDatabase;
			}
			set {
				SetValue("SqlDatabase", value);
				_SqlDatabase = value;
			}
		}
		
		private string _SqlLogin;
		
		[PropertyAttribute("SqlLogin")]
		public string SqlLogin {
			get	{
				return _SqlLogin;
			}
			set {
				SetValue("SqlLogin", value);
				_SqlLogin = value;
			}
		}
		
		private string _SqlServer;
		
		[PropertyAttribute("SqlServer")]
		public string SqlServer {
			get	{
				return _SqlServer;
			}
			set {
				SetValue("SqlServer", value);
				_SqlServer = value;
			}
		}
		
		private string _TimeZone;
		
		[PropertyAttribute("TimeZone")]
		public string TimeZone {
			get	{
				return _TimeZone;
			}
			set {
				SetValue("TimeZone", value);
				_TimeZone = value;
			}
		}
		
		public Environment()
		{
			// Keys are the C# property names and values are names qualified under
			// Orion.Environment; each key matches a PropertyAttribute name above, and the table is
			// built afresh for every instance.
			this.propertyMapping = new Dictionary<string, string>{
				{"MachineName", "Orion.Environment.MachineName"},
				{"OSVersion", "Orion.Environment.OSVersion"},
				{"SqlDatabase", "Orion.Environment.SqlDatabase"},
				{"SqlLogin", "Orion.Environment.SqlLogin"},
				{"SqlServer", "Orion.Environment.SqlServer"},
				{"TimeZone", "Orion.Environment.TimeZone"}
			};
		}
		#region InvokeMethods
		/// <summary>
		/// Returns whatever SwisEntity.Invoke yields for the verb, typed as T; the caller chooses
		/// T, and the arguments are forwarded in the order given with no checking here.
		/// </summary>
		public static T AuthorizeWindowsAccountForDatabase<T>(SwisContext db, params Object[] parameters)
		{
			return SwisEntity.Invoke<T>(db, "Orion.Environment", "AuthorizeWindowsAccountForDatabase", parameters);
		}
		
		/// <summary>
		/// The non-generic form calls Invoke with Object as the type and discards the result, for
		/// callers that need only the effect of the call; every verb below has this same pair.
		/// </summary>
		public static void AuthorizeWindowsAccountForDatabase(SwisContext db, params Object[] parameters)
		{
			SwisEntity.Invoke<Object>(db, "Orion.Environment", "AuthorizeWindowsAccountForDatabase", parameters);
		}
		
		public static T CanInstall<T>(SwisContext db, params Object[] parameters)
		{
			return SwisEntity.Invoke<T>(db, "Orion.Environment", "CanInstall", parameters);
		}
		
		public static void CanInstall(SwisContext db, params Object[] parameters)
		{
			SwisEntity.Invoke<Object>(db, "Orion.Environment", "CanInstall", parameters);
		}
		
		public static T GetConnectionString<T>(SwisContext db, params Object[] parameters)
		{
			return SwisEntity.Invoke<T>(db, "Orion.Environment", "GetConnectionString", parameters);
		}
		
		public static void GetConnectionString(SwisContext db, params Object[] parameters)
		{
			SwisEntity.Invoke<Object>(db, "Orion.Environment", "GetConnectionString", parameters);
		}
		
		public static T GetDatabaseAccessCredential<T>(SwisContext db, params Object[] parameters)
		{
			return SwisEntity.Invoke<T>(db, "Orion.Environment", "GetDatabaseAccessCredential", parameters);
		}
		
		public static void GetDatabaseAccessCredential(SwisContext db, params Object[] parameters)
		{
			SwisEntity.Invoke<Object>(db, "Orion.Environment", "GetDatabaseAccessCredential", parameters);
		}
		
		public static T GetOrionServerCertificate<T>(SwisContext db, params Object[] parameters)
		{
			return SwisEntity.Invoke<T>(db, "Orion.Environment", "GetOrionServerCertificate", parameters);
		}
		
		public static void GetOrionServerCertificate(SwisContext db, params Object[] parameters)
		{
			SwisEntity.Invoke<Object>(db, "Orion.Environment", "GetOrionServerCertificate", parameters);
		}
		
		public static T GetSqlServerIpAddresses<T>(SwisContext db, params Object[] parameters)
		{
			return SwisEntity.Invoke<T>(db, "Orion.Environment", "GetSqlServerIpAddresses", parameters);
		}
		
		public static void GetSqlServerIpAddresses(SwisContext db, params Object[] parameters)
		{
			SwisEntity.Invoke<Object>(db, "Orion.Environment", "GetSqlServerIpAddresses", parameters);
		}
		
		public static T StartPreStaging<T>(SwisContext db, params Object[] parameters)
		{
			return SwisEntity.Invoke<T>(db, "Orion.Environment", "StartPreStaging", parameters);
		}
		
		public static void StartPreStaging(SwisContext db, params Object[] parameters)
		{
			SwisEntity.Invoke<Object>(db, "Orion.Environment", "StartPreStaging", parameters);
		}
		
		public static T UninstallAll<T>(SwisContext db, params Object[] parameters)
		{
			return SwisEntity.Invoke<T>(db, "Orion.Environment", "UninstallAll", parameters);
		}
		
		public static void UninstallAll(SwisContext db, params Object[] parameters)
		{
			SwisEntity.Invoke<Object>(db, "Orion.Environment", "UninstallAll", parameters);
		}
		#endregion
		
		/// <summary>
		/// The static form creates from a passed entity and the instance overload passes this
		/// instead; both return the object that SwisEntity.Create hands back.
		/// </summary>
		public static Environment Create(SwisContext db, Environment entityToCreate)
		{
			return SwisEntity.Create<Environment>(db, "Orion.Environment", entityToCreate);
		}
		
		public Environment Create(SwisContext db)
		{
			return SwisEntity.Create<Environment>(db, "Orion.Environment", this);
		}
		
		public static Environment Read(SwisContext db, string Uri)
		{
			return SwisEntity.Read<Environment>(db, Uri);
		}
		
		/// <summary>
		/// Reads by this instance's own Uri, so Uri must already be set; only the Uri is passed,
		/// not this object, so the fresh data comes back as the return value.
		/// </summary>
		public Environment Read(SwisContext db)
		{
			return SwisEntity.Read<Environment>(db, Uri);
		}
		
		/// <summary>
		/// propertySet defaults to null and is passed through unchanged, so any narrowing of which
		/// properties are sent is left to SwisEntity.Update.
		/// </summary>
		public static void Update(SwisContext db, Environment entityToUpdate, string[] propertySet =null)
		{
			SwisEntity.Update(db, (object)entityToUpdate, propertySet);
		}
		
		public void Update(SwisContext db, string[] propertySet =null)
		{
			SwisEntity.Update(db, (object)this, propertySet);
		}
		
		public static void Delete(SwisContext db, Environment entityToDelete)
		{
			SwisEntity.Delete(db, (object)entityToDelete);
		}
		
		/// <summary>
		/// Passes the whole array in one call to SwisEntity.BulkDelete instead of calling Delete
		/// once per entity.
		/// </summary>
		public static void BulkDelete(SwisContext db, Environment[] entitiesToDelete)
		{
			SwisEntity.BulkDelete(db, entitiesToDelete);
		}
		
		public void Delete(SwisContext db)
		{
			SwisEntity.Delete(db, (object)this);
		}
	}
}
