/*
 * Internal contract with one method that takes and returns nothing.
 */
namespace ValteMex.Database.Client.Behaviors
{
	[BehaviorAPI("IThrowIfDisposed")]
	internal interface IThrowIfDisposed
	{
		void ThrowIfDisposed();
	}
}
