// Stand-in for FullSerializer's fsResult: success, or the failure message of a (de)serialization.
using System;

namespace FullSerializer
{
    public struct fsResult
    {
        private string error;

        internal static readonly fsResult Success = new fsResult();

        internal static fsResult Fail(string message)
        {
            return new fsResult { error = message ?? "failed" };
        }

        // The stand-in never produces warnings, so this throws only on failure.
        public void AssertSuccessWithoutWarnings()
        {
            if (error != null)
                throw new Exception("FullSerializer: " + error);
        }
    }
}
