/*
 * Declares four entity proxy classes for the Orion namespace of the information service query
 * layer, each deriving from Plugins.OLM.System.Entity and tagged with an Entity attribute naming
 * its remote entity. Each scalar property setter first hands the new value to the inherited
 * SetValue under the property's name and then stores it in a private backing field. Each
 * constructor fills the inherited propertyMapping with property-to-column names. Create, Read,
 * Update, Delete and BulkDelete are thin static and instance wrappers that forward to SwisEntity
 * with the fixed entity name, the entity object or its Uri. Features and ForecastCapacity add Get
 * methods that query related entities through a SwisContext and cache the results, which the
 * matching Associated properties read back, so a Get call must come first for those properties to
 * see any data.
 */
using System.Linq;
using ValteMex.InformationService.Linq;
using ValteMex.InformationService.Linq.Plugins;

namespace ValteMex.InformationService.Linq.Plugins.OLM.Orion
{
/// <summary>
/// Proxy class (ValteMex.InformationService.Contract2.Proxy) for entity Orion.FavoriteProperties
/// 
/// URI: swis://Orion.SWQL/Schema/Entity[@Name='FavoriteProperties']
/// </summary>
[Entity("Orion.FavoriteProperties")]
public class FavoriteProperties : Plugins.OLM.System.Entity, ISwisEntity
{
/// <summary>
/// Backing fields for the three key properties. AccountID, EntityName and Property all carry
/// Key=true, so together they make up the entity's composite key.
/// </summary>
private string _AccountID;
private string _EntityName;
private string _Property;

/// <summary>
/// Assigns a new dictionary to the inherited propertyMapping, mapping each exposed property name to
/// a dbo.FavoriteProperties column. Whatever the base class held there before is replaced, not
/// merged.
/// </summary>
public FavoriteProperties()
{
propertyMapping = new  global::System.Collections.Generic.Dictionary<string, string> {
{"AccountID","dbo.FavoriteProperties.AccountID"},
{"EntityName","dbo.FavoriteProperties.EntityName"},
{"Property","dbo.FavoriteProperties.Property"}
};
}

[Property("AccountID", Key=true)]
public string AccountID {
get { return _AccountID; }
set { 
// SetValue runs before the field is written, so if it throws, the getter keeps returning the old
// value. Every scalar setter in these classes uses this same order.
SetValue("AccountID",value);
_AccountID=value;
}
}
[Property("EntityName", Key=true)]
public string EntityName {
get { return _EntityName; }
set { 
SetValue("EntityName",value);
_EntityName=value;
}
}
[Property("Property", Key=true)]
public string Property {
get { return _Property; }
set { 
SetValue("Property",value);
_Property=value;
}
}

	// CONTRACT CRUD BEGIN

	public static FavoriteProperties Create(SwisContext db, FavoriteProperties entityToCreate)
	{
		// The result is whatever SwisEntity.Create returns. This wrapper does no checks of its
		// own, so a null db or entity reaches SwisEntity unchanged.
		return SwisEntity.Create<FavoriteProperties>(db, "Orion.FavoriteProperties", entityToCreate);
	}

	public FavoriteProperties Create(SwisContext db)
	{
		// Instance form of Create: passes this object as the entity to create, under the same
		// fixed entity name.
		return SwisEntity.Create<FavoriteProperties>(db, "Orion.FavoriteProperties", this);
	}

	public static FavoriteProperties Read(SwisContext db, string Uri)
	{
		// The parameter named Uri is what gets sent here, because the instance Uri member used by
		// the overload below cannot be reached from a static method.
		return SwisEntity.Read<FavoriteProperties>(db, Uri);
	}

	public FavoriteProperties Read(SwisContext db)
	{
		// Uses this object's own Uri, which must already be set before the call. No null or empty
		// check is made here, unlike in the Get methods of the other classes.
		return SwisEntity.Read<FavoriteProperties>(db, Uri);
	}

	public static void Update(SwisContext db, FavoriteProperties entityToUpdate, string[] propertySet = null)
	{
		// A null propertySet is forwarded as is. SwisEntity.Update decides which properties are
		// then written.
		SwisEntity.Update(db, (object)entityToUpdate, propertySet);
	}

	public void Update(SwisContext db, string[] propertySet = null)
	{
		SwisEntity.Update(db, (object)this, propertySet);
	}

	public static void Delete(SwisContext db, FavoriteProperties entityToDelete)
	{
		// Forwards the given entity, upcast to object. There is no null check before the call.
		SwisEntity.Delete(db, (object)entityToDelete);
	}

	public static void BulkDelete(SwisContext db, FavoriteProperties[] entitiesToDelete)
	{
		// The cast to object[] is an array reference conversion, so the same array is passed
		// rather than a copy. Storing a non-FavoriteProperties element into it through that
		// object[] view would throw ArrayTypeMismatchException.
		SwisEntity.BulkDelete(db, (object[])entitiesToDelete);
	}

	public void Delete(SwisContext db)
	{
		SwisEntity.Delete(db, (object)this);
	}
	// CONTRACT CRUD END
}
/// <summary>
/// Proxy class (ValteMex.InformationService.Contract2.Proxy) for entity Orion.Features
/// 
/// URI: swis://Orion.SWQL/Schema/Entity[@Name='Features']
/// </summary>
[Entity("Orion.Features")]
public class Features : Plugins.OLM.System.Entity, ISwisEntity
{
/// <summary>
/// Enabled is nullable, so an unset value reads as null rather than false.
/// </summary>
private bool? _Enabled;
private string _Name;
/// <summary>
/// Cache lists for the three related collections. Within this class they are assigned only by the
/// matching Get methods, and the Associated properties read them back.
/// </summary>
private global::System.Collections.Generic.List<object> _Events;
private global::System.Collections.Generic.List<object> _Reports;
private global::System.Collections.Generic.List<object> _ViewGroup;

public Features()
{
// Only Enabled and Name get column mappings. The navigation properties and the associated
// collections have none.
propertyMapping = new  global::System.Collections.Generic.Dictionary<string, string> {
{"Enabled","dbo.OrionFeatures.Enabled"},
{"Name","dbo.OrionFeatures.Name"}
};
}

[Property("Enabled")]
public bool? Enabled {
get { return _Enabled; }
set { 
SetValue("Enabled",value);
_Enabled=value;
}
}
/// <summary>
/// Name is the only key property of Features.
/// </summary>
[Property("Name", Key=true)]
public string Name {
get { return _Name; }
set { 
SetValue("Name",value);
_Name=value;
}
}
/// <summary>
/// Navigation properties are plain auto-properties. Unlike the scalar properties above, assigning
/// them does not call SetValue.
/// </summary>
[Property("Events", NavigationProperty=true)]
public Orion.EventTypes Events { get; set; }

/// <summary>
/// Demand populated during query with CastCollection helper
/// </summary> 
[Property("AssociatedEvents", NavigationPropertyCollection=true)]
public global::System.Collections.Generic.List<Orion.EventTypes> AssociatedEvents {
	get {
		// Casts the cached object list to EventTypes. When the cast result is null, the getter
		// returns null. Otherwise ToList builds a fresh list on each read, so changes to the
		// returned list do not alter the cache.
		var list = CastCollection<Orion.EventTypes>(_Events);
		return list != null ? list.ToList() : null;
	}
}

/// <summary>
/// Query to data and return via CastCollection helper
/// </summary>
/// <remarks>
/// WARNING: The GC won't release the memory used for this query until its return is dereferenced.
/// </remarks>
public global::System.Collections.Generic.List<Orion.EventTypes> GetEvents(SwisContext ctx)
{ 
// Both checks throw ArgumentNullException. An empty Uri is rejected the same way as a null one,
// even though it is not null.
if( ctx == null ) {
	throw new global::System.ArgumentNullException("ctx");
}
if( string.IsNullOrEmpty(Uri) ) {
	throw new global::System.ArgumentNullException("Uri");
}
// Selects EventTypes whose OrionFeature navigation has this feature's Uri, and ToList runs the
// query once, right here. Example: a feature with two matching event types yields a two-element
// list, which is both cached and returned.
var context = ctx.Entity<Orion.EventTypes>().Where(p => p.OrionFeature.Uri == Uri).ToList();
// The cache holds the same items typed as object, so AssociatedEvents can return them later
// without another query. Calling GetEvents again replaces the cache with the new result.
this._Events = CastCollection<object>(context);
return context;
}

[Property("Reports", NavigationProperty=true)]
public Orion.Report Reports { get; set; }

/// <summary>
/// Demand populated during query with CastCollection helper
/// </summary> 
[Property("AssociatedReports", NavigationPropertyCollection=true)]
public global::System.Collections.Generic.List<Orion.Report> AssociatedReports {
	get {
		// Same pattern as AssociatedEvents: it yields null or a new list built from whatever
		// GetReports last cached.
		var list = CastCollection<Orion.Report>(_Reports);
		return list != null ? list.ToList() : null;
	}
}

/// <summary>
/// Query to data and return via CastCollection helper
/// </summary>
/// <remarks>
/// WARNING: The GC won't release the memory used for this query until its return is dereferenced.
/// </remarks>
public global::System.Collections.Generic.List<Orion.Report> GetReports(SwisContext ctx)
{ 
if( ctx == null ) {
	throw new global::System.ArgumentNullException("ctx");
}
if( string.IsNullOrEmpty(Uri) ) {
	throw new global::System.ArgumentNullException("Uri");
}
// Same pattern as GetEvents, matching reports whose OrionFeature navigation has this Uri. The list
// is materialised before it is cached and returned.
var context = ctx.Entity<Orion.Report>().Where(p => p.OrionFeature.Uri == Uri).ToList();
this._Reports = CastCollection<object>(context);
return context;
}

[Property("ViewGroup", NavigationProperty=true)]
public Orion.Web.ViewGroup ViewGroup { get; set; }

/// <summary>
/// Demand populated during query with CastCollection helper
/// </summary> 
[Property("AssociatedViewGroup", NavigationPropertyCollection=true)]
public global::System.Collections.Generic.List<Orion.Web.ViewGroup> AssociatedViewGroup {
	get {
		// Reads the cache that only GetViewGroup fills, with a new list returned on every non-null
		// read.
		var list = CastCollection<Orion.Web.ViewGroup>(_ViewGroup);
		return list != null ? list.ToList() : null;
	}
}

/// <summary>
/// Query to data and return via CastCollection helper
/// </summary>
/// <remarks>
/// WARNING: The GC won't release the memory used for this query until its return is dereferenced.
/// </remarks>
public global::System.Collections.Generic.List<Orion.Web.ViewGroup> GetViewGroup(SwisContext ctx)
{ 
if( ctx == null ) {
	throw new global::System.ArgumentNullException("ctx");
}
if( string.IsNullOrEmpty(Uri) ) {
	throw new global::System.ArgumentNullException("Uri");
}
// Matches view groups on their OrionFeature Uri, materialises them, then stores them in the cache
// read by AssociatedViewGroup.
var context = ctx.Entity<Orion.Web.ViewGroup>().Where(p => p.OrionFeature.Uri == Uri).ToList();
this._ViewGroup = CastCollection<object>(context);
return context;
}


	// CONTRACT INVOKE BEGIN

	/// <summary>
	/// Invoke the Refresh Verb of this object.
	/// </summary>
	/// verb:Refresh
	/// <param name="myself">Parameter of type Orion.Features. Connotes a self referance.</param>  
	/// 
	/// <returns>
	/// Instantiated type of Void
	/// </returns>
	public static T Refresh<T>(SwisContext db, params object[] parameters)
	{
		// Sends the Refresh verb to the Orion.Features entity, with the caller's parameters passed
		// through unchanged and in order. T selects the result type requested from
		// SwisEntity.Invoke.
		return SwisEntity.Invoke<T>(db, "Orion.Features" , "Refresh", parameters);
	}

	/// <summary>
	/// Invoke the Refresh Verb of this object.
	/// </summary>
	/// verb:Refresh
	/// <param name="myself">Parameter of type Orion.Features. Connotes a self referance.</param>  
	/// 
	/// <returns>
	/// void
	/// </returns>
	public static void Refresh(SwisContext db, params object[] parameters)
	{
		// Requests the result as object and discards it, for callers that want no return value.
		SwisEntity.Invoke<object>(db, "Orion.Features" , "Refresh", parameters);
	}

	// CONTRACT INVOKE END

	
	// CONTRACT CRUD BEGIN

	public static Features Create(SwisContext db, Features entityToCreate)
	{
		// Same forwarding as the other classes' Create, with the entity name Orion.Features.
		return SwisEntity.Create<Features>(db, "Orion.Features", entityToCreate);
	}

	public Features Create(SwisContext db)
	{
		return SwisEntity.Create<Features>(db, "Orion.Features", this);
	}

	public static Features Read(SwisContext db, string Uri)
	{
		return SwisEntity.Read<Features>(db, Uri);
	}

	public Features Read(SwisContext db)
	{
		// Uses this feature's Uri without checking it first, unlike GetEvents, GetReports and
		// GetViewGroup.
		return SwisEntity.Read<Features>(db, Uri);
	}

	public static void Update(SwisContext db, Features entityToUpdate, string[] propertySet = null)
	{
		SwisEntity.Update(db, (object)entityToUpdate, propertySet);
	}

	public void Update(SwisContext db, string[] propertySet = null)
	{
		SwisEntity.Update(db, (object)this, propertySet);
	}

	public static void Delete(SwisContext db, Features entityToDelete)
	{
		SwisEntity.Delete(db, (object)entityToDelete);
	}

	public static void BulkDelete(SwisContext db, Features[] entitiesToDelete)
	{
		// The array is passed through the same covariant object[] view as in
		// FavoriteProperties.BulkDelete, without copying.
		SwisEntity.BulkDelete(db, (object[])entitiesToDelete);
	}

	public void Delete(SwisContext db)
	{
		SwisEntity.Delete(db, (object)this);
	}
	// CONTRACT CRUD END
}
/// <summary>
/// Proxy class (ValteMex.InformationService.Contract2.Proxy) for entity Orion.ForecastCapacity
/// 
/// URI: swis://Orion.SWQL/Schema/Entity[@Name='ForecastCapacity']
/// </summary>
[Entity("Orion.ForecastCapacity")]
public class ForecastCapacity : Plugins.OLM.System.Entity, ISwisEntity
{
/// <summary>
/// All forecast figures are nullable doubles, so an unset value reads as null rather than 0.
/// </summary>
private double? _Aavg;
private double? _Apeak;
private double? _Bavg;
private double? _Bpeak;
private double? _CapacityThreshold;
private double? _CriticalThreshold;
private double? _CurrentValue;
private double? _DaysToCapacityAvg;
private double? _DaysToCapacityPeak;
private double? _DaysToCriticalAvg;
private double? _DaysToCriticalPeak;
private double? _DaysToWarningAvg;
private double? _DaysToWarningPeak;
private string _DetailsUrl;
private string _EntityType;
private string _InstanceCaption;
/// <summary>
/// InstanceId, MetricId and NodeID are nullable ints, so an unset value reads as null rather than
/// 0.
/// </summary>
private int? _InstanceId;
private string _InstanceUri;
private global::System.DateTime? _MaxDateTime;
private int? _MetricId;
private string _MetricName;
private global::System.DateTime? _MinDateTime;
private int? _NodeID;
private int? _ThresholdType;
private global::System.DateTime? _Timestamp;
private double? _WarningThreshold;
private global::System.Collections.Generic.List<object> _ForecastMetrics;

public ForecastCapacity()
{
// The mapping is left empty, so no property of this class gets a column name. Each of the other
// three classes maps its scalar properties.
propertyMapping = new  global::System.Collections.Generic.Dictionary<string, string> {
};
}

[Property("Aavg")]
public double? Aavg {
get { return _Aavg; }
set { 
SetValue("Aavg",value);
_Aavg=value;
}
}
[Property("Apeak")]
public double? Apeak {
get { return _Apeak; }
set { 
SetValue("Apeak",value);
_Apeak=value;
}
}
[Property("Bavg")]
public double? Bavg {
get { return _Bavg; }
set { 
SetValue("Bavg",value);
_Bavg=value;
}
}
[Property("Bpeak")]
public double? Bpeak {
get { return _Bpeak; }
set { 
SetValue("Bpeak",value);
_Bpeak=value;
}
}
[Property("CapacityThreshold")]
public double? CapacityThreshold {
get { return _CapacityThreshold; }
set { 
SetValue("CapacityThreshold",value);
_CapacityThreshold=value;
}
}
[Property("CriticalThreshold")]
public double? CriticalThreshold {
get { return _CriticalThreshold; }
set { 
SetValue("CriticalThreshold",value);
_CriticalThreshold=value;
}
}
[Property("CurrentValue")]
public double? CurrentValue {
get { return _CurrentValue; }
set { 
SetValue("CurrentValue",value);
_CurrentValue=value;
}
}
[Property("DaysToCapacityAvg")]
public double? DaysToCapacityAvg {
get { return _DaysToCapacityAvg; }
set { 
SetValue("DaysToCapacityAvg",value);
_DaysToCapacityAvg=value;
}
}
[Property("DaysToCapacityPeak")]
public double? DaysToCapacityPeak {
get { return _DaysToCapacityPeak; }
set { 
SetValue("DaysToCapacityPeak",value);
_DaysToCapacityPeak=value;
}
}
[Property("DaysToCriticalAvg")]
public double? DaysToCriticalAvg {
get { return _DaysToCriticalAvg; }
set { 
SetValue("DaysToCriticalAvg",value);
_DaysToCriticalAvg=value;
}
}
[Property("DaysToCriticalPeak")]
public double? DaysToCriticalPeak {
get { return _DaysToCriticalPeak; }
set { 
SetValue("DaysToCriticalPeak",value);
_DaysToCriticalPeak=value;
}
}
[Property("DaysToWarningAvg")]
public double? DaysToWarningAvg {
get { return _DaysToWarningAvg; }
set { 
SetValue("DaysToWarningAvg",value);
_DaysToWarningAvg=value;
}
}
[Property("DaysToWarningPeak")]
public double? DaysToWarningPeak {
get { return _DaysToWarningPeak; }
set { 
SetValue("DaysToWarningPeak",value);
_DaysToWarningPeak=value;
}
}
[Property("DetailsUrl")]
public string DetailsUrl {
get { return _DetailsUrl; }
set { 
SetValue("DetailsUrl",value);
_DetailsUrl=value;
}
}
/// <summary>
/// EntityType, InstanceId and MetricId are the three key properties of this entity.
/// </summary>
[Property("EntityType", Key=true)]
public string EntityType {
get { return _EntityType; }
set { 
SetValue("EntityType",value);
_EntityType=value;
}
}
[Property("InstanceCaption")]
public string InstanceCaption {
get { return _InstanceCaption; }
set { 
SetValue("InstanceCaption",value);
_InstanceCaption=value;
}
}
[Property("InstanceId", Key=true)]
public int? InstanceId {
get { return _InstanceId; }
set { 
SetValue("InstanceId",value);
_InstanceId=value;
}
}
[Property("InstanceUri")]
public string InstanceUri {
get { return _InstanceUri; }
set { 
SetValue("InstanceUri",value);
_InstanceUri=value;
}
}
[Property("MaxDateTime")]
public global::System.DateTime? MaxDateTime {
get { return _MaxDateTime; }
set { 
SetValue("MaxDateTime",value);
_MaxDateTime=value;
}
}
[Property("MetricId", Key=true)]
public int? MetricId {
get { return _MetricId; }
set { 
SetValue("MetricId",value);
_MetricId=value;
}
}
[Property("MetricName")]
public string MetricName {
get { return _MetricName; }
set { 
SetValue("MetricName",value);
_MetricName=value;
}
}
[Property("MinDateTime")]
public global::System.DateTime? MinDateTime {
get { return _MinDateTime; }
set { 
SetValue("MinDateTime",value);
_MinDateTime=value;
}
}
[Property("NodeID")]
public int? NodeID {
get { return _NodeID; }
set { 
SetValue("NodeID",value);
_NodeID=value;
}
}
[Property("ThresholdType")]
public int? ThresholdType {
get { return _ThresholdType; }
set { 
SetValue("ThresholdType",value);
_ThresholdType=value;
}
}
[Property("Timestamp")]
public global::System.DateTime? Timestamp {
get { return _Timestamp; }
set { 
SetValue("Timestamp",value);
_Timestamp=value;
}
}
[Property("WarningThreshold")]
public double? WarningThreshold {
get { return _WarningThreshold; }
set { 
SetValue("WarningThreshold",value);
_WarningThreshold=value;
}
}
/// <summary>
/// A single navigation reference, set directly without SetValue. The collection form comes only
/// from GetForecastMetrics.
/// </summary>
[Property("ForecastMetrics", NavigationProperty=true)]
public Orion.ForecastMetrics ForecastMetrics { get; set; }

/// <summary>
/// Demand populated during query with CastCollection helper
/// </summary> 
[Property("AssociatedForecastMetrics", NavigationPropertyCollection=true)]
public global::System.Collections.Generic.List<Orion.ForecastMetrics> AssociatedForecastMetrics {
	get {
		// Reads the cache filled by GetForecastMetrics and returns a fresh list whenever the cast
		// result is not null.
		var list = CastCollection<Orion.ForecastMetrics>(_ForecastMetrics);
		return list != null ? list.ToList() : null;
	}
}

/// <summary>
/// Query to data and return via CastCollection helper
/// </summary>
/// <remarks>
/// WARNING: The GC won't release the memory used for this query until its return is dereferenced.
/// </remarks>
public global::System.Collections.Generic.List<Orion.ForecastMetrics> GetForecastMetrics(SwisContext ctx)
{ 
// The context and this object's Uri must both be present. A null or empty Uri throws before any
// query is built.
if( ctx == null ) {
	throw new global::System.ArgumentNullException("ctx");
}
if( string.IsNullOrEmpty(Uri) ) {
	throw new global::System.ArgumentNullException("Uri");
}
// Matches ForecastMetrics items whose ForecastCapacity navigation has this object's Uri. Unlike
// the Features queries, the filter goes through the ForecastCapacity navigation, not OrionFeature.
var context = ctx.Entity<Orion.ForecastMetrics>().Where(p => p.ForecastCapacity.Uri == Uri).ToList();
// Overwrites any earlier cache, so AssociatedForecastMetrics reflects only the latest call.
this._ForecastMetrics = CastCollection<object>(context);
return context;
}


	// CONTRACT CRUD BEGIN

	public static ForecastCapacity Create(SwisContext db, ForecastCapacity entityToCreate)
	{
		// Forwards with the entity name Orion.ForecastCapacity. As with the other Create wrappers,
		// no validation happens first.
		return SwisEntity.Create<ForecastCapacity>(db, "Orion.ForecastCapacity", entityToCreate);
	}

	public ForecastCapacity Create(SwisContext db)
	{
		return SwisEntity.Create<ForecastCapacity>(db, "Orion.ForecastCapacity", this);
	}

	public static ForecastCapacity Read(SwisContext db, string Uri)
	{
		return SwisEntity.Read<ForecastCapacity>(db, Uri);
	}

	public ForecastCapacity Read(SwisContext db)
	{
		// Reads by this object's Uri. Since the mapping is empty, the property names here are the
		// only ones known to this class.
		return SwisEntity.Read<ForecastCapacity>(db, Uri);
	}

	public static void Update(SwisContext db, ForecastCapacity entityToUpdate, string[] propertySet = null)
	{
		SwisEntity.Update(db, (object)entityToUpdate, propertySet);
	}

	public void Update(SwisContext db, string[] propertySet = null)
	{
		SwisEntity.Update(db, (object)this, propertySet);
	}

	public static void Delete(SwisContext db, ForecastCapacity entityToDelete)
	{
		SwisEntity.Delete(db, (object)entityToDelete);
	}

	public static void BulkDelete(SwisContext db, ForecastCapacity[] entitiesToDelete)
	{
		SwisEntity.BulkDelete(db, (object[])entitiesToDelete);
	}

	public void Delete(SwisContext db)
	{
		SwisEntity.Delete(db, (object)this);
	}
	// CONTRACT CRUD END
}
/// <summary>
/// Proxy class (ValteMex.InformationService.Contract2.Proxy) for entity Orion.ForecastCapacitySettings
/// 
/// URI: swis://Orion.SWQL/Schema/Entity[@Name='ForecastCapacitySettings']
/// </summary>
[Entity("Orion.ForecastCapacitySettings")]
public class ForecastCapacitySettings : Plugins.OLM.System.Entity, ISwisEntity
{
/// <summary>
/// The thresholds here are nullable ints, while ForecastCapacity exposes thresholds of the same
/// names as nullable doubles. Copying from ForecastCapacity into these therefore needs an explicit
/// cast, because double? does not convert implicitly to int?.
/// </summary>
private int? _CapacityThreshold;
private int? _CriticalThreshold;
private bool? _Enabled;
private int? _InstanceId;
private int? _MetricId;
private bool? _UsePeakValues;
private int? _WarningThreshold;

public ForecastCapacitySettings()
{
// All seven properties are mapped to dbo.ForecastCapacitySettings columns, including the two key
// properties.
propertyMapping = new  global::System.Collections.Generic.Dictionary<string, string> {
{"CapacityThreshold","dbo.ForecastCapacitySettings.CapacityThreshold"},
{"CriticalThreshold","dbo.ForecastCapacitySettings.CriticalThreshold"},
{"Enabled","dbo.ForecastCapacitySettings.Enabled"},
{"InstanceId","dbo.ForecastCapacitySettings.InstanceId"},
{"MetricId","dbo.ForecastCapacitySettings.MetricId"},
{"UsePeakValues","dbo.ForecastCapacitySettings.UsePeakValues"},
{"WarningThreshold","dbo.ForecastCapacitySettings.WarningThreshold"}
};
}

[Property("CapacityThreshold")]
public int? CapacityThreshold {
get { return _CapacityThreshold; }
set { 
SetValue("CapacityThreshold",value);
_CapacityThreshold=value;
}
}
[Property("CriticalThreshold")]
public int? CriticalThreshold {
get { return _CriticalThreshold; }
set { 
SetValue("CriticalThreshold",value);
_CriticalThreshold=value;
}
}
[Property("Enabled")]
public bool? Enabled {
get { return _Enabled; }
set { 
SetValue("Enabled",value);
_Enabled=value;
}
}
/// <summary>
/// InstanceId and MetricId together form the key of this entity. The same pair also appears among
/// the keys of ForecastCapacity.
/// </summary>
[Property("InstanceId", Key=true)]
public int? InstanceId {
get { return _InstanceId; }
set { 
SetValue("InstanceId",value);
_InstanceId=value;
}
}
[Property("MetricId", Key=true)]
public int? MetricId {
get { return _MetricId; }
set { 
SetValue("MetricId",value);
_MetricId=value;
}
}
/// <summary>
/// UsePeakValues is nullable, so an unset value reads as null rather than false.
/// </summary>
[Property("UsePeakValues")]
public bool? UsePeakValues {
get { return _UsePeakValues; }
set { 
SetValue("UsePeakValues",value);
_UsePeakValues=value;
}
}
[Property("WarningThreshold")]
public int? WarningThreshold {
get { return _WarningThreshold; }
set { 
SetValue("WarningThreshold",value);
_WarningThreshold=value;
}
}

	// CONTRACT CRUD BEGIN

	public static ForecastCapacitySettings Create(SwisContext db, ForecastCapacitySettings entityToCreate)
	{
		// Forwards with the entity name Orion.ForecastCapacitySettings and returns whatever
		// SwisEntity.Create yields.
		return SwisEntity.Create<ForecastCapacitySettings>(db, "Orion.ForecastCapacitySettings", entityToCreate);
	}

	public ForecastCapacitySettings Create(SwisContext db)
	{
		return SwisEntity.Create<ForecastCapacitySettings>(db, "Orion.ForecastCapacitySettings", this);
	}

	public static ForecastCapacitySettings Read(SwisContext db, string Uri)
	{
		return SwisEntity.Read<ForecastCapacitySettings>(db, Uri);
	}

	public ForecastCapacitySettings Read(SwisContext db)
	{
		return SwisEntity.Read<ForecastCapacitySettings>(db, Uri);
	}

	public static void Update(SwisContext db, ForecastCapacitySettings entityToUpdate, string[] propertySet = null)
	{
		SwisEntity.Update(db, (object)entityToUpdate, propertySet);
	}

	public void Update(SwisContext db, string[] propertySet = null)
	{
		// Sends this object with the optional propertySet. A null set is passed through unchanged.
		SwisEntity.Update(db, (object)this, propertySet);
	}

	public static void Delete(SwisContext db, ForecastCapacitySettings entityToDelete)
	{
		SwisEntity.Delete(db, (object)entityToDelete);
	}

	public static void BulkDelete(SwisContext db, ForecastCapacitySettings[] entitiesToDelete)
	{
		// The typed array is passed as object[] without copying, as in the other BulkDelete
		// wrappers.
		SwisEntity.BulkDelete(db, (object[])entitiesToDelete);
	}

	public void Delete(SwisContext db)
	{
		// Deletes by this object itself. Which of its values identify the row is left to
		// SwisEntity.Delete.
		SwisEntity.Delete(db, (object)this);
	}
	// CONTRACT CRUD END
}
}
