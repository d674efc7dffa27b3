/*
 * Gathers the aliases visible in a FROM tree from source entities and selects; a nested select
 * adds only its own alias because VisitSelect stops there.
 */
using System.Collections.Generic;
using ValteMex.InformationService.Linq.SWQL;
namespace ValteMex.InformationService.Linq.Optimalizations;

internal class AliasVisitor : SwqlTreeVisitor
{
	private HashSet<string> aliases;

	internal HashSet<string> GetAll(Clause source)
	{
		aliases = new HashSet<string>();
		source.Accept(this);
		return aliases;
	}

	public override Clause VisitSelect(SelectClause select)
	{
		aliases.Add(select.Alias);
		return select;
	}

	public override Clause VisitSourceEntity(SourceClause source)
	{
		aliases.Add(source.Alias);
		return source;
	}
}
