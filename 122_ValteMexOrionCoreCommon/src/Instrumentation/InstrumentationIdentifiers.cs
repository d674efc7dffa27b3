namespace ValteMex.Orion.Core.Common.Instrumentation
{
	/// <summary>
	/// Used to classify timed operations. The members carry implicit values from 0 in declaration
	/// order.
	/// </summary>
	public enum OperationType
	{
		/// <summary>
		/// Operations which thread that has called them can't procceed. In web application it can be page.
		/// </summary>
		Execution,
		/// <summary>
		/// Operations which thread that hasn't called them can procceed.
		/// </summary>
		AsyncExecution,
		/// <summary>
		/// Init and DataLoad have no documented meaning beyond their names. Code that records these
		/// values by number depends on their position.
		/// </summary>
		Init,
		DataLoad,
	}

	/// <summary>
	/// Kind of web item an instrumented operation belongs to, numbered 0 to 4 in declaration order.
	/// </summary>
	public enum WebResourceType
	{
		View,
		Resource,
		Page,
		Request,
		Universal
	}
}
