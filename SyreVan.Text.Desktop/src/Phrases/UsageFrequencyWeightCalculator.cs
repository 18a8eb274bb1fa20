/*
 * Registers a SQLite scalar function, USAGE_FREQUENCY_WEIGHT, that turns a tick count into a
 * weight between 0 and 1 which falls as the span grows, with NULL in giving NULL out.
 */
using System;
using System.Data.SQLite;

namespace SyreVan.Text.Phrases
{
    [SQLiteFunction(Name = "USAGE_FREQUENCY_WEIGHT", Arguments = 1, FuncType = FunctionType.Scalar)]
    class UsageFrequencyWeightCalculator : SQLiteFunction
    {
        public override object Invoke(object[] args)
        {
            if (args[0] == DBNull.Value) return DBNull.Value;

            TimeSpan timeSpan = new TimeSpan((long)args[0]);
            // Zero ticks give 1. A span of 100 days gives 1/(38·log10(2.5)+1) ≈ 1/16.1 ≈ 0.062.
            double result = 1.0 / (38.0 * Math.Log10(0.015 * timeSpan.TotalDays + 1) + 1);

            return Math.Max(0.0, Math.Min(1.0, result));
        }
    }
}
