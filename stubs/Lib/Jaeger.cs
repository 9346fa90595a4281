// Stand-in for the Jaeger tracing client, which no registry serves: the trace and span ids and the
// span context written as "trace-id:span-id:parent-id:flags" in hex.
using System;

namespace Jaeger
{
    public readonly struct TraceId
    {
        public TraceId(long high, long low)
        {
            High = high;
            Low = low;
        }

        public long High { get; }
        public long Low { get; }

        public static TraceId NewUniqueId(bool traceId128Bit)
        {
            return new TraceId(traceId128Bit ? Random.Shared.NextInt64() : 0, Random.Shared.NextInt64());
        }

        public override string ToString() => High == 0 ? Low.ToString("x") : $"{High:x}{Low:x16}";
    }

    public readonly struct SpanId
    {
        /// <summary>
        /// A trace's root span takes the low half of the trace id.
        /// </summary>
        public SpanId(TraceId traceId)
        {
            Id = traceId.Low;
        }

        public long Id { get; }

        public override string ToString() => Id.ToString("x");
    }

    [Flags]
    public enum SpanContextFlags : byte
    {
        None = 0,
        Sampled = 1,
        Debug = 2
    }

    public class SpanContext
    {
        public SpanContext(TraceId traceId, SpanId spanId, SpanId parentId, SpanContextFlags flags)
        {
            TraceId = traceId;
            SpanId = spanId;
            ParentId = parentId;
            Flags = flags;
        }

        public TraceId TraceId { get; }
        public SpanId SpanId { get; }
        public SpanId ParentId { get; }
        public SpanContextFlags Flags { get; }

        public string ContextAsString() => $"{TraceId}:{SpanId}:{ParentId}:{(byte)Flags:x}";
    }
}
