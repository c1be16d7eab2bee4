using Vector.CANalyzer.Framework;

namespace Vector.CANalyzer.Trace {
	/// <summary>
	/// The pool of native control containers that all trace windows of the process share.
	/// </summary>
	internal sealed class NativeControlContainerPoolTrace : NativeControlContainerPool {
		internal static readonly NativeControlContainerPoolTrace Instance = new NativeControlContainerPoolTrace();
	}
}
