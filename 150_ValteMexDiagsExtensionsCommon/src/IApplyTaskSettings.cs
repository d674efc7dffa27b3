namespace ValteMex.Diags.Extensions.Common
{
	/// <summary>
	/// Tasks, implementing the IApplyTaskSettings interface can apply externally provided settings
	/// </summary>
	public interface IApplyTaskSettings
	{
		/// <summary>
		/// Apply the TaskSettings object
		/// </summary>
		/// <param name="settings"></param>
		void Apply(TaskSettings settings);
	}
}
