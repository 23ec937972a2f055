// Stand-in for the Windows Runtime: Windows.Foundation (async operations, geometry, metadata
// attributes) and the System extensions that bridge them to tasks. Only what the SDKs call.
using System;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using Windows.Foundation;

namespace Windows.Foundation
{
    public delegate void TypedEventHandler<TSender, TResult>(TSender sender, TResult args);

    public interface IStringable
    {
        string ToString();
    }

    public struct HResult
    {
        public int Value;
    }

    public interface IAsyncAction
    {
        Task AsTask();
    }

    public interface IAsyncOperation<TResult>
    {
        Task<TResult> AsTask();
        TResult GetResults();
    }

    internal sealed class TaskAsyncAction : IAsyncAction
    {
        private readonly Task task;
        public TaskAsyncAction(Task task) { this.task = task; }
        public Task AsTask() { return task; }
    }

    internal sealed class TaskAsyncOperation<TResult> : IAsyncOperation<TResult>
    {
        private readonly Task<TResult> task;
        public TaskAsyncOperation(Task<TResult> task) { this.task = task; }
        public Task<TResult> AsTask() { return task; }
        /// <summary>
        /// This blocks until the task finishes, unlike Windows, where GetResults on an unfinished
        /// operation throws.
        /// </summary>
        public TResult GetResults() { return task.GetAwaiter().GetResult(); }
    }

    public struct Point
    {
        public Point(double x, double y) { X = x; Y = y; }
        public double X { get; set; }
        public double Y { get; set; }
    }

    public struct Size
    {
        public Size(double width, double height) { Width = width; Height = height; }
        public double Width { get; set; }
        public double Height { get; set; }
    }

    public struct Rect
    {
        /// <summary>
        /// A negative width or height is stored as given, unlike Windows, where this constructor
        /// throws ArgumentException.
        /// </summary>
        public Rect(double x, double y, double width, double height) { X = x; Y = y; Width = width; Height = height; }
        public double X { get; set; }
        public double Y { get; set; }
        public double Width { get; set; }
        public double Height { get; set; }
        public double Left { get { return X; } }
        public double Top { get { return Y; } }
        public double Right { get { return X + Width; } }
        public double Bottom { get { return Y + Height; } }
    }
}

namespace Windows.Foundation.Metadata
{
    public enum MarshalingType { None = 1, Agile = 2, Standard = 3, InvalidMarshaling = 0 }
    public enum ThreadingModel { STA = 1, MTA = 2, Both = 3, InvalidThreading = 0 }

    public sealed class MarshalingBehaviorAttribute : Attribute
    {
        public MarshalingBehaviorAttribute(MarshalingType behavior) { }
    }

    public sealed class ThreadingAttribute : Attribute
    {
        public ThreadingAttribute(ThreadingModel model) { }
    }

    public sealed class VersionAttribute : Attribute
    {
        public VersionAttribute(uint version) { }
    }

    public sealed class ActivatableAttribute : Attribute
    {
        public ActivatableAttribute(uint version) { }
        public ActivatableAttribute(Type type, uint version) { }
    }

    public sealed class StaticAttribute : Attribute
    {
        public StaticAttribute(Type type, uint version) { }
    }

    public sealed class ExclusiveToAttribute : Attribute
    {
        public ExclusiveToAttribute(Type typeName) { }
    }

    public sealed class GuidAttribute : Attribute
    {
        public GuidAttribute(uint a, ushort b, ushort c, byte d, byte e, byte f, byte g, byte h, byte i, byte j, byte k) { }
    }
}

namespace System
{
    public static class WindowsRuntimeSystemExtensions
    {
        public static IAsyncOperation<TResult> AsAsyncOperation<TResult>(this Task<TResult> source)
        {
            return new TaskAsyncOperation<TResult>(source);
        }

        public static IAsyncAction AsAsyncAction(this Task source)
        {
            return new TaskAsyncAction(source);
        }

        public static TaskAwaiter<TResult> GetAwaiter<TResult>(this IAsyncOperation<TResult> source)
        {
            return source.AsTask().GetAwaiter();
        }

        public static TaskAwaiter GetAwaiter(this IAsyncAction source)
        {
            return source.AsTask().GetAwaiter();
        }
    }
}

namespace System.Runtime.InteropServices.WindowsRuntime
{
    [AttributeUsage(AttributeTargets.Parameter)]
    public sealed class ReadOnlyArrayAttribute : Attribute
    {
    }
}
