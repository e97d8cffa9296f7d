using System;
using System.Diagnostics;

namespace Brironix.UISigma
{
	/// <summary>
	/// Writes a line of the library's trace to System.Diagnostics.Trace.
	/// </summary>
	public static class Tracer
	{
		private const string CATEGORY = "Brironix.UISigma";

		public static void Write(string message)
		{
			Trace.WriteLine(message, CATEGORY);
		}

		public static void Write(Exception exception)
		{
			Trace.WriteLine(exception.ToString(), CATEGORY);
		}
	}
}
