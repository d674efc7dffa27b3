/*
 * Keeps a sliding window of timestamped numeric samples and derives totals, averages and rates
 * from it. Add, under a lock, links each sample to its predecessor, enqueues it and trims the
 * queue to maxSamples. Averages and rates read 0 until the window holds more than half its
 * capacity, a state that then sticks.
 */
using System;
using System.Collections.Concurrent;
using System.Diagnostics;
using System.Linq;

namespace ValteMex.Orion.LogMgmt.Shared.Utility
{
	public class StatisticsAccumulator<T> where T : struct
	{
		private readonly object addLock = new object();
		private SampleValue lastSample;
		private readonly ConcurrentQueue<SampleValue> samples;
		/// <summary>
		/// Used when the constructor gets zero or a negative count.
		/// </summary>
		private readonly int maxSamples = 10;
		private readonly IDateTimeProvider dateTimeProvider;
		/// <summary>
		/// Never resets once true: with maxSamples 10 it flips on the sixth sample; with 1, on the
		/// first, since 1 / 2 is 0.
		/// </summary>
		private bool hasEnoughData;

		public StatisticsAccumulator(int maxSamples, IDateTimeProvider dateTimeProvider)
		{
			if (maxSamples > 0)
				this.maxSamples = maxSamples;

			this.samples = new ConcurrentQueue<SampleValue>();
			this.dateTimeProvider = dateTimeProvider ?? throw new ArgumentNullException(nameof(dateTimeProvider));
		}

		public void Add(T value)
		{
			lock(this.addLock)
			{
				var sample = new SampleValue(value, this.lastSample, this.dateTimeProvider.UtcNow);
				this.lastSample = sample;
				this.samples.Enqueue(sample);

				if (!this.hasEnoughData)
					this.hasEnoughData = this.samples.Count > this.maxSamples / 2;

				while (this.samples.Count > this.maxSamples)
					this.samples.TryDequeue(out var dequeued);
			}
		}

		public int TotalSamples => this.samples.Count;

		public TimeSpan TotalTime
		{
			get
			{
				// Sums each held sample's gap to its predecessor, so the oldest one's gap counts
				// even after that predecessor has left the queue.
				return new TimeSpan(this.samples.Sum(s => s.ChangeInTime.Ticks));
			}
		}
		public T CurrentValue => this.lastSample == null ? default(T) : this.lastSample.Value;

		public double AverageValue
		{
			get
			{
				if (this.hasEnoughData)
					return this.samples.Average(s => Convert.ToDouble(s.Value));

				return 0.0;
			}
		}

		public double ValuePerSecond
		{
			get
			{
				if (!this.hasEnoughData)
					return 0.0;

				// Skips the oldest held sample: with 4 samples, three rates are summed and divided
				// by 3; Math.Max keeps the divisor at least 1.
				return this.samples.Skip(1).Sum(s => s.ValuePerSecond) / Math.Max(1.0, this.samples.Count - 1.0);
			}
		}

		public double ChangeInValuePerSecond
		{
			get
			{
				if (!this.hasEnoughData)
					return 0.0;

				return this.samples.Skip(1).Sum(s => s.ChangeInValue / s.ChangeInTime.TotalSeconds) / Math.Max(1.0, this.samples.Count - 1.0);
			}
		}

		[DebuggerDisplay("Value={Value} ChangeInValue={ChangeInValue} ChangeInTime={ChangeInTime} Time={Time}")]
		private class SampleValue
		{
			public SampleValue(T value, SampleValue previousValue, DateTime currentTime)
			{
				this.Value = value;
				this.Time = currentTime;
				this.ChangeInTime = previousValue != null ? this.Time.Subtract(previousValue.Time) : default(TimeSpan);
				// The first sample is compared with default(T), so its change equals its own value
				// and its time gap is zero.
				this.ChangeInValue = Convert.ToDouble(this.Value) - Convert.ToDouble(previousValue == null ? default(T) : previousValue.Value);
				this.ValuePerSecond = Convert.ToDouble(this.Value) / this.ChangeInTime.TotalSeconds;
			}

			public T Value { get; }
			public DateTime Time { get; }
			public TimeSpan ChangeInTime { get; }
			internal double ChangeInValue { get; }
			internal double ValuePerSecond { get; }
		}
	}
}
