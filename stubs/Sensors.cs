// Stand-in for the phone's G-sensor and navigation-wheel library (namespace Sensors), a device
// this machine does not have. Only what MainForm uses is here. The G-sensor reads the text file
// named by the environment variable GSENSOR; with GSENSOR unset there is no sensor.
using System;
using System.Globalization;
using System.IO;
using System.Windows.Forms;

namespace Sensors
{
	/// <summary>
	/// Acceleration in m/s² along the phone's axes.
	/// </summary>
	public struct GVector
	{
		public double X;
		public double Y;
		public double Z;

		public GVector(double x, double y, double z)
		{
			X = x;
			Y = y;
			Z = z;
		}

		public GVector Scale(double scale)
		{
			return new GVector(X * scale, Y * scale, Z * scale);
		}
	}

	public interface IGSensor : IDisposable
	{
		GVector GetGVector();
	}

	public static class GSensorFactory
	{
		/// <summary>
		/// Returns null when there is no sensor, that is when GSENSOR is unset.
		/// </summary>
		public static IGSensor CreateGSensor()
		{
			string strPath = Environment.GetEnvironmentVariable("GSENSOR");
			if (String.IsNullOrEmpty(strPath))
			{
				return null;
			}
			return new FileGSensor(strPath);
		}

		/// <summary>
		/// Reads "x y z" from the file anew at each call; the zero vector when it can't be read.
		/// </summary>
		private class FileGSensor : IGSensor
		{
			private string m_path;

			public FileGSensor(string path)
			{
				m_path = path;
			}

			public GVector GetGVector()
			{
				try
				{
					string[] parts = File.ReadAllText(m_path).Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
					return new GVector(Double.Parse(parts[0], CultureInfo.InvariantCulture),
						Double.Parse(parts[1], CultureInfo.InvariantCulture),
						Double.Parse(parts[2], CultureInfo.InvariantCulture));
				}
				catch (Exception)
				{
					return new GVector(0, 0, 0);
				}
			}

			public void Dispose()
			{
			}
		}
	}

	public delegate void NavSensorMoveHandler(double rotationsPerSecond, double radialDelta);

	/// <summary>
	/// The navigation wheel. There is no wheel here, so Rotated is never raised.
	/// </summary>
	public class HTCNavSensor : IDisposable
	{
		public event NavSensorMoveHandler Rotated;

		public HTCNavSensor(Control control)
		{
		}

		public void Dispose()
		{
		}
	}
}
