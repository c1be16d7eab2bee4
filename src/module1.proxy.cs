using CANwNet;
using Vector.CANalyzer.Trace;

namespace Trace_Net {
	internal static partial class Module1 {

		/// <summary>
		/// Constructs a proxy in place in the given block for the host's configuration and returns
		/// the block.
		/// </summary>
		internal static unsafe TraceControlProxy* ConstructTraceControlProxy(TraceControlProxy* memory, VTraceExplorerConfiguration* guiConf) {
			*memory = default;
			memory->Configuration = guiConf;
			return memory;
		}
	}
}
