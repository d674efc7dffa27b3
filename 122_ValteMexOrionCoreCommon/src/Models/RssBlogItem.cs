namespace ValteMex.Orion.Core.Common.Models
{
	/// <summary>
	/// One item under rss/channel of the blog feed (RssBlogItems.ItemList).
	/// </summary>
	public class RssBlogItem
	{
	}
}
