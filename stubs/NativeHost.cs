// Stand-in for the native host: the native types that it hands to the trace module.
namespace CANwNet {
	/// <summary>
	/// The host's settings for a new trace explorer window.
	/// </summary>
	public struct VTraceExplorerConfiguration {
	}

	/// <summary>
	/// The host's native trace control interface; nothing here calls through it.
	/// </summary>
	public struct ITraceControlProxy {
	}
}
