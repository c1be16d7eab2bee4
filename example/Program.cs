// Does the native host's part: hands the module trace commands, a configuration and a filled pool.
using System;
using CANwNet;
using Trace_Net;
using Vector.CANalyzer.Framework;
using Vector.CANalyzer.Trace;

// Each name is checked against the managed command names first, so a name defined in both enums is
// only converted from managed to native.
foreach (string name in args) {
	if (Enum.IsDefined(typeof(ControlCommand), name)) {
		Console.WriteLine($"{name} -> {Module1.ToNativeControlCommand(Enum.Parse<ControlCommand>(name))}");
	} else if (Enum.IsDefined(typeof(VTraceControlCommands), name)) {
		Console.WriteLine($"{name} -> {Module1.ToNetControlCommand(Enum.Parse<VTraceControlCommands>(name))}");
	} else {
		Console.WriteLine($"{name}: not a trace command");
	}
}

// The configuration lives on the stack inside this block, so the proxy's pointer to it is compared
// only while conf is still in scope.
unsafe {
	VTraceExplorerConfiguration conf = default;
	TraceControlProxy* proxy = (TraceControlProxy*)Module1.CreateTraceControlProxy(&conf);
	// The && short-circuits, so a null proxy prints False instead of being dereferenced.
	Console.WriteLine($"proxy holds the configuration: {proxy != null && proxy->Configuration == &conf}");
}

NativeControlContainer first = new NativeControlContainer();
NativeControlContainer second = new NativeControlContainer();
NativeControlContainerPoolTrace.Instance.Add(first);
NativeControlContainerPoolTrace.Instance.Add(second);
// Both containers sit in the shared singleton pool before clearing, so the printed count and
// disposed flags show whether clearing reached that pool.
Module1.ClearNativeControlContainerPool();
Console.WriteLine($"pool count: {NativeControlContainerPoolTrace.Instance.Count}, containers disposed: {first.IsDisposed && second.IsDisposed}");
