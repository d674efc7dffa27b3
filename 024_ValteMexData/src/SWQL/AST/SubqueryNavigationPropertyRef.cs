using ValteMex.Data.Entity.SchemaModel;

namespace ValteMex.Data.SWQL.AST
{
	/// <summary>
	/// Represents a Navigation Property that <image url="$(ProjectDir)NavPropSub1.png" scale="0.1323059"/>
	/// is resolved within a subquery.
	/// 
	/// The purpose of this type is to indicate that the OriginalNavRef has its names, 
	/// and StartingEntity resolved within that subquery and the new instance is to be used
	/// for external resolution bound to the EntityRef representing the subquery itself.
	/// </summary>
	internal class SubqueryNavigationPropertyRef : NavigationPropertyRef
	{
		/// <summary>
		/// The reference as resolved inside the subquery; this instance shares its names and
		/// navigation properties but is bound to the subquery's entity reference.
		/// </summary>
		private readonly NavigationPropertyRef originalNavRef;

		public SubqueryNavigationPropertyRef(EntityRef candidateEntityRef, NavigationPropertyRef navRef)
			: base(candidateEntityRef, navRef.Names, navRef.NavigationProperties)
		{
			this.originalNavRef = navRef;
		}

		public NavigationPropertyRef OriginalNavRef { get { return this.originalNavRef; } }

		public override string ToString()
		{
			// The null-conditional gives "TypeName: " when there is no original reference.
			return this.GetType().Name + ": " + this.OriginalNavRef?.ToString();
		}
	}
}
