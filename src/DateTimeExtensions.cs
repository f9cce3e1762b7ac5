/*
 * Debug timing helpers that measure wall-clock milliseconds since a start time and write them to
 * debug output, with an optional restart so consecutive calls can time successive steps.
 */
using System;
using System.Diagnostics;

namespace DALNOVAN.Integration.Servicebus.Core
{
  public static class DateTimeExtensions
  {
    public static double ElapsedMilliseconds(this DateTime startTime)
    {
      return (DateTime.Now - startTime).TotalMilliseconds;
    }

    public static void OutputElapsed(this DateTime startTime, string message)
    {
      Debug.WriteLine("{0}: elapsed = {1} ms", message, ElapsedMilliseconds(startTime));
    }

    public static void OutputElapsed(ref DateTime startTime, string message, bool resetTime = false)
    {
      Debug.WriteLine("{0}: elapsed = {1} ms", message, ElapsedMilliseconds(startTime));
      // Resetting through ref moves the caller's own variable forward, so the next call times only
      // the following step.
      if (resetTime)
        startTime = DateTime.Now;
    }
  }
}
