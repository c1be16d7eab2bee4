using System.Runtime.InteropServices;
using CANwNet;

namespace Vector.CANalyzer.Trace {
	/// <summary>
	/// Native layout of the trace control proxy: the 48-byte block that CreateTraceControlProxy
	/// allocates, its ITraceControlProxy part first.
	/// </summary>
	[StructLayout(LayoutKind.Sequential, Size = 48)]
	internal unsafe struct TraceControlProxy {
		internal ITraceControlProxy Interface;
		/// <summary>
		/// The configuration the proxy was built for.
		/// </summary>
		internal VTraceExplorerConfiguration* Configuration;
	}
}
