/*
 * Describes one custom property column: its table and target entity, its SQL column type and
 * length, default, allowed values and per-usage flags. The column type is stored lowercase, and
 * the members that derive a CLR type, size, provider codes or a default value from it switch on
 * that string and throw InvalidOperationException while it is null or empty, so it must be set
 * first. Equality and hashing treat names case-insensitively, and the source entity is resolved
 * lazily through a caller-supplied function.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;

namespace ValteMex.Orion.Core.Common.Models;

public class CustomProperty : IEquatable<CustomProperty>
{
	/// <summary>
	/// NTEXT_LENGTH holds the same value that DatabaseColumnSize reports for text and ntext
	/// columns.
	/// </summary>
	internal const int NTEXT_LENGTH = 1073741823;
	internal const int TEXT_LENGTH = 2147483647;
	internal const int NVARCHAR_MAX_LENGTH = 2147483647;
	private string[] _values;
	/// <summary>
	/// Keys ignore case, so "Abc" and "ABC" address the same flag; a dictionary assigned through
	/// UsageFlags keeps whatever comparer it was built with.
	/// </summary>
	private IDictionary<string, bool> _usageFlags = new Dictionary<string, bool>(StringComparer.OrdinalIgnoreCase);
	private string _databaseColumnType;
	private string _sourceEntity;
	/// <summary>
	/// Returned by Values when none were set, so Values never yields null.
	/// </summary>
	private static readonly string[] _emptyValuesList = new string[0];

	public string TargetEntity { get; set; }

	public string Table { get; set; }

	public string PropertyName { get; set; }

	public string PropertyDisplayName { get; set; }

	public bool Mandatory { get; set; }

	public string Default { get; set; }

	public string SourceEntity
	{
		get
		{
			// Resolved on first read via GetSourceEntity, which throws when the getter or
			// TargetEntity is missing or the result is blank; a failed attempt caches nothing, so
			// the next read tries again, and setting null clears the cache.
			return _sourceEntity ?? (_sourceEntity = GetSourceEntity());
		}
		set
		{
			_sourceEntity = value;
		}
	}

	public Func<string, string> SourceEntityGetter { get; set; }

	/// <summary>
	///     Maximum length of the column. It doesn't make sense to set it for columns created from types without length, e.g. bit or int.
	/// </summary>
	public int DatabaseColumnLength { get; set; }

	public string Description { get; set; }

	public CustomPropertyStorageMethod StorageMethod { get; set; }

	/// <summary>
	///     Must be stored in lowercase.
	/// </summary>
	public string DatabaseColumnType
	{
		get
		{
			return _databaseColumnType;
		}
		set
		{
			// Lowercasing makes the exact-match switches below insensitive to input case, e.g.
			// "NVarChar" is stored as "nvarchar"; assigning null throws NullReferenceException.
			_databaseColumnType = value.ToLowerInvariant();
		}
	}

	public string[] Values
	{
		get
		{
			return _values ?? _emptyValuesList;
		}
		set
		{
			_values = value;
		}
	}

	/// <summary>
	/// An unset (null) type counts as sortable.
	/// </summary>
	public bool IsSortable => DatabaseColumnType != "text" && DatabaseColumnType != "ntext";

	public Type PropertyType
	{
		get
		{
			if (string.IsNullOrEmpty(DatabaseColumnType))
			{
				throw new InvalidOperationException("DatabaseColumnType must be set before accessing PropertyType");
			}
			// The text types and any unknown name all map to string.
			switch (DatabaseColumnType)
			{
			case "nvarchar":
			case "varchar":
				return typeof(string);
			case "int":
				return typeof(int);
			case "real":
				return typeof(float);
			case "float":
				return typeof(double);
			case "datetime":
				return typeof(DateTime);
			case "bit":
				return typeof(bool);
			case "ntext":
			case "text":
				return typeof(string);
			default:
				return typeof(string);
			}
		}
	}

	public int? Size
	{
		get
		{
			if (string.IsNullOrEmpty(DatabaseColumnType))
			{
				throw new InvalidOperationException("DatabaseColumnType must be set before accessing Size");
			}
			// Text types report no size, and so does a length left at 0, as for int or bit
			// columns.
			if (DatabaseColumnType == "ntext" || DatabaseColumnType == "text")
			{
				return null;
			}
			if (DatabaseColumnLength == 0)
			{
				return null;
			}
			return DatabaseColumnLength;
		}
	}

	public int OleType
	{
		get
		{
			if (string.IsNullOrEmpty(DatabaseColumnType))
			{
				throw new InvalidOperationException("DatabaseColumnType must be set before accessing GetDefaultValue");
			}
			// Unknown names fall back to the same code as nvarchar and varchar.
			return DatabaseColumnType switch
			{
				"nvarchar" => 129, 
				"varchar" => 129, 
				"int" => 3, 
				"real" => 4, 
				"float" => 5, 
				"datetime" => 135, 
				"bit" => 11, 
				"ntext" => 130, 
				"text" => 130, 
				_ => 129, 
			};
		}
	}

	public SqlDbType SqlType
	{
		get
		{
			if (string.IsNullOrEmpty(DatabaseColumnType))
			{
				throw new InvalidOperationException("DatabaseColumnType must be set before accessing GetDefaultValue");
			}
			// Every string-like or unknown name maps to NVarChar, and real maps to Float just as
			// float does.
			return DatabaseColumnType switch
			{
				"nvarchar" => SqlDbType.NVarChar, 
				"varchar" => SqlDbType.NVarChar, 
				"int" => SqlDbType.Int, 
				"real" => SqlDbType.Float, 
				"float" => SqlDbType.Float, 
				"datetime" => SqlDbType.DateTime, 
				"bit" => SqlDbType.Bit, 
				"ntext" => SqlDbType.NVarChar, 
				"text" => SqlDbType.NVarChar, 
				_ => SqlDbType.NVarChar, 
			};
		}
	}

	public object GetDefaultValue()
	{
		if (string.IsNullOrEmpty(DatabaseColumnType))
		{
			throw new InvalidOperationException("DatabaseColumnType must be set before accessing GetDefaultValue");
		}
		// Yields a boxed zero of the CLR type PropertyType reports, e.g. real gives a float 0 and
		// float a double 0.0; unknown names give an empty string.
		return DatabaseColumnType switch
		{
			"nvarchar" => string.Empty, 
			"varchar" => string.Empty, 
			"int" => 0, 
			"real" => 0f, 
			"float" => 0.0, 
			"datetime" => default(DateTime), 
			"bit" => false, 
			"ntext" => string.Empty, 
			"text" => string.Empty, 
			_ => string.Empty, 
		};
	}

	public int DatabaseColumnSize
	{
		get
		{
			if (string.IsNullOrEmpty(DatabaseColumnType))
			{
				throw new InvalidOperationException("DatabaseColumnType must be set before accessing GetDefaultValue");
			}
			// String types pass DatabaseColumnLength through even when it is 0; fixed-width types
			// return constant sizes.
			return DatabaseColumnType switch
			{
				"nvarchar" => DatabaseColumnLength, 
				"varchar" => DatabaseColumnLength, 
				"int" => 10, 
				"real" => 4, 
				"float" => 8, 
				"datetime" => 16, 
				"bit" => 2, 
				"ntext" => 1073741823, 
				"text" => 1073741823, 
				_ => DatabaseColumnLength, 
			};
		}
	}

	public int DatabaseColumnPrecision
	{
		get
		{
			if (string.IsNullOrEmpty(DatabaseColumnType))
			{
				throw new InvalidOperationException("DatabaseColumnType must be set before accessing GetDefaultValue");
			}
			// Only int, real, float and datetime get a specific precision; every other name, bit
			// included, yields 255.
			return DatabaseColumnType switch
			{
				"nvarchar" => 255, 
				"varchar" => 255, 
				"int" => 10, 
				"real" => 7, 
				"float" => 15, 
				"datetime" => 23, 
				"bit" => 255, 
				"ntext" => 255, 
				"text" => 255, 
				_ => 255, 
			};
		}
	}

	public IDictionary<string, bool> UsageFlags
	{
		get
		{
			return _usageFlags;
		}
		set
		{
			_usageFlags = value;
		}
	}

	/// <summary>
	/// An explicit flag wins, whether true or false; otherwise the usage is allowed only if
	/// CustomPropertyUsage.DefaultUsages contains the name.
	/// </summary>
	public bool IsUsageAllowed(string usageName)
	{
		if (string.IsNullOrEmpty(usageName))
		{
			throw new ArgumentException("Usage name can't be empty", "usageName");
		}
		if (UsageFlags.TryGetValue(usageName, out var value))
		{
			return value;
		}
		return CustomPropertyUsage.DefaultUsages.Contains(usageName);
	}

	public bool Equals(CustomProperty other)
	{
		// The cast compares references directly, bypassing the overloaded == operator.
		if ((object)other == null)
		{
			return false;
		}
		if ((object)this == other)
		{
			return true;
		}
		// Table, TargetEntity, PropertyName and DatabaseColumnType are called as instance methods,
		// so a null on this side throws and is rewrapped with a hint about the configuration file.
		// Those four compare ignoring case, while display name, description, default and storage
		// method compare exactly; Values and UsageFlags take no part.
		try
		{
			return Table.Equals(other.Table, StringComparison.OrdinalIgnoreCase) && TargetEntity.Equals(other.TargetEntity, StringComparison.OrdinalIgnoreCase) && PropertyName.Equals(other.PropertyName, StringComparison.OrdinalIgnoreCase) && object.Equals(other.PropertyDisplayName, PropertyDisplayName) && DatabaseColumnType.Equals(other.DatabaseColumnType, StringComparison.OrdinalIgnoreCase) && other.DatabaseColumnLength == DatabaseColumnLength && object.Equals(other.Description, Description) && other.Mandatory == Mandatory && object.Equals(other.Default, Default) && object.Equals(other.StorageMethod, StorageMethod);
		}
		catch (Exception innerException)
		{
			throw new InvalidExpressionException($"Exception during comparing Custom property '{PropertyName}' with property '{other.PropertyName}'. Please make sure that all system properties for table '{Table}' are defined within the *CustomPropertyEditor.cfg file ", innerException);
		}
	}

	public override bool Equals(object obj)
	{
		if (obj == null)
		{
			return false;
		}
		if (this == obj)
		{
			return true;
		}
		// The exact type check means an instance of a derived class never equals a CustomProperty.
		if (obj.GetType() != typeof(CustomProperty))
		{
			return false;
		}
		return Equals((CustomProperty)obj);
	}

	public override int GetHashCode()
	{
		// Each field is folded in by multiplying the running value by 397 and XOR-ing the field's
		// hash; null strings add 0 and strings hash ignoring case.
		int num = ((Table != null) ? StringComparer.OrdinalIgnoreCase.GetHashCode(Table) : 0);
		num = (num * 397) ^ ((TargetEntity != null) ? StringComparer.OrdinalIgnoreCase.GetHashCode(TargetEntity) : 0);
		num = (num * 397) ^ ((PropertyName != null) ? StringComparer.OrdinalIgnoreCase.GetHashCode(PropertyName) : 0);
		num = (num * 397) ^ ((DatabaseColumnType != null) ? StringComparer.OrdinalIgnoreCase.GetHashCode(DatabaseColumnType) : 0);
		num = (num * 397) ^ DatabaseColumnLength;
		num = (num * 397) ^ ((Description != null) ? StringComparer.OrdinalIgnoreCase.GetHashCode(Description) : 0);
		num = (num * 397) ^ StorageMethod.GetHashCode();
		num = (num * 397) ^ Mandatory.GetHashCode();
		num = (num * 397) ^ ((Default != null) ? StringComparer.OrdinalIgnoreCase.GetHashCode(Default) : 0);
		// Inside each fold the elements are XOR-ed, so order does not matter: values {a, b} and
		// {b, a} produce the same hash.
		num = Values.Aggregate(num * 397, (int current, string value) => current ^ ((value != null) ? StringComparer.OrdinalIgnoreCase.GetHashCode(value) : 0));
		num = UsageFlags.Aggregate(num * 397, (int current, KeyValuePair<string, bool> value) => current ^ StringComparer.OrdinalIgnoreCase.GetHashCode(value.Key) ^ value.Value.GetHashCode());
		return num * 397 ^ ((PropertyDisplayName != null) ? StringComparer.OrdinalIgnoreCase.GetHashCode(PropertyDisplayName) : 0);
	}

	public static bool operator ==(CustomProperty left, CustomProperty right)
	{
		// object.Equals handles nulls and reference identity before calling the Equals(object)
		// override.
		return object.Equals(left, right);
	}

	public static bool operator !=(CustomProperty left, CustomProperty right)
	{
		return !object.Equals(left, right);
	}

	/// <summary>
	/// Matches on target entity and property name, both ignoring case; the overload below matches
	/// on table instead.
	/// </summary>
	public bool Equals2(string entity, string propertyName)
	{
		if (string.Equals(TargetEntity, entity, StringComparison.OrdinalIgnoreCase))
		{
			return string.Equals(PropertyName, propertyName, StringComparison.OrdinalIgnoreCase);
		}
		return false;
	}

	public bool Equals(string table, string propertyName)
	{
		if (string.Equals(Table, table, StringComparison.OrdinalIgnoreCase))
		{
			return string.Equals(PropertyName, propertyName, StringComparison.OrdinalIgnoreCase);
		}
		return false;
	}

	public bool IsLobString
	{
		get
		{
			int? num = Size;
			// True only for an explicit length of int.MaxValue; text and ntext, whose Size is
			// null, do not count, and an unset column type throws through Size.
			if (!num.HasValue || Size.Value != int.MaxValue)
			{
				return false;
			}
			return true;
		}
	}

	/// <summary>
	/// Runs the same checks as GetSourceEntity but returns false instead of throwing; it calls the
	/// getter on every call and caches nothing.
	/// </summary>
	public bool CanGetSourceEntity()
	{
		if (SourceEntityGetter == null)
		{
			return false;
		}
		string targetEntity = TargetEntity;
		if (targetEntity == null)
		{
			return false;
		}
		if (string.IsNullOrWhiteSpace(SourceEntityGetter(targetEntity)))
		{
			return false;
		}
		return true;
	}

	private string GetSourceEntity()
	{
		if (SourceEntityGetter == null)
		{
			throw new InvalidOperationException("Source Entity getter was not set");
		}
		string targetEntity = TargetEntity;
		if (targetEntity == null)
		{
			throw new InvalidOperationException("Target Entity was not set");
		}
		string text = SourceEntityGetter(targetEntity);
		if (string.IsNullOrWhiteSpace(text))
		{
			throw new InvalidOperationException("No Source Entity for " + targetEntity);
		}
		return text;
	}
}
