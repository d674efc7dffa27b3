/*
 * Converts a speed in bytes per second into a display value, using kilobytes below 1e6 and
 * megabytes from there up, with decimal factors of 1000.
 */
using System;

namespace ValteMex.Administration.Downloader
{
	public class DownloadSpeed
	{
		public DownloadSpeed(double bytesDownloadSpeed)
		{
			Units = GetSuitableUnit(bytesDownloadSpeed);
			Value = ConvertToUnit(bytesDownloadSpeed, Units);
		}

		public double Value { get; }

		public DownloadSpeedUnits Units { get; }

		private DownloadSpeedUnits GetSuitableUnit(double bytesSpeed)
		{
			if (bytesSpeed < 1e6)
				return DownloadSpeedUnits.KiloBytes;
			
			return DownloadSpeedUnits.MegaBytes;
		}

		private double ConvertToUnit(double bytesSpeed, DownloadSpeedUnits unit)
		{
			switch (unit)
			{
				// Kilobytes are truncated to a whole number while megabytes keep two decimals, so
				// 2,500 B/s gives 2 KB/s and 1,234,567 B/s gives 1.23 MB/s.
				case DownloadSpeedUnits.KiloBytes: return (int)(bytesSpeed / 1000d);
				case DownloadSpeedUnits.MegaBytes: return Math.Round(bytesSpeed / 1e6,2);
				default: return bytesSpeed;
			}
		}

		public override string ToString()
		{
			switch (Units)
			{
				case DownloadSpeedUnits.KiloBytes: return $"{Value} KB/s";
				case DownloadSpeedUnits.MegaBytes: return $"{Value} MB/s";
				default: return $"{Value} B/s";
			}
		}
	}
}
