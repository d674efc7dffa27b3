namespace ValteMex.Orion.LogMgmt.Shared.Utility
{
	/// <summary>
	/// Implemented by Windsor's typed factory; each Create should be paired with Release.
	/// </summary>
	public interface IStatisticsAccumulatorFactory
	{
		StatisticsAccumulator<T> Create<T>(int maxSamples) where T : struct;
		void Release<T>(StatisticsAccumulator<T> statisticsAccumulator) where T : struct;
	}
}
