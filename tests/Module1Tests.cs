/*
 * Tests the trace module's command mapping in both directions, the proxy it builds for a host
 * configuration, and the clearing of the shared container pool. The first theory converts each
 * native command to its managed value, then converts that value back. The way back must give the
 * same native command only when roundTrips is set, and tccUnknown otherwise. The second theory
 * pins managed commands whose native counterparts carry different names. The pool test works on
 * the process-wide Instance, so its state is shared with any other code in the process.
 */
using System.Runtime.InteropServices;
using CANwNet;
using Vector.CANalyzer.Framework;
using Vector.CANalyzer.Trace;
using Xunit;

namespace Trace_Net.Tests {
	public class Module1Tests {

		/// <summary>
		/// For example, tccInsertMarker maps to InsertMarker, but converting InsertMarker back is
		/// expected to give tccUnknown rather than tccInsertMarker.
		/// </summary>
		[Theory]
		[InlineData(VTraceControlCommands.tccScrollWindow, ControlCommand.ScrollWindow, true)]
		[InlineData(VTraceControlCommands.tccSetWindow, ControlCommand.SetWindow, true)]
		[InlineData(VTraceControlCommands.tccSetStamp, ControlCommand.SetStamp, true)]
		[InlineData(VTraceControlCommands.tccMark, ControlCommand.Mark, true)]
		[InlineData(VTraceControlCommands.tccFilter, ControlCommand.Filter, true)]
		[InlineData(VTraceControlCommands.tccConfigDialogColumShowMessageLength, ControlCommand.ConfigDialog_ColumShowMessageLength, true)]
		[InlineData(VTraceControlCommands.tccShowFilterBar, ControlCommand.ShowFilterBar, true)]
		[InlineData(VTraceControlCommands.tccInsertMarker, ControlCommand.InsertMarker, false)]
		[InlineData(VTraceControlCommands.tccRemoveMarker, ControlCommand.RemoveMarker, false)]
		[InlineData(VTraceControlCommands.tccRemoveAllMarkers, ControlCommand.RemoveAllMarkers, false)]
		[InlineData(VTraceControlCommands.tccTriggerOut, ControlCommand.Unknown, false)]
		public void NativeCommandMapsToNetAndBackWhereBothDirectionsListIt(VTraceControlCommands native, ControlCommand net, bool roundTrips) {
			Assert.Equal(net, Module1.ToNetControlCommand(native));
			Assert.Equal(roundTrips ? native : VTraceControlCommands.tccUnknown, Module1.ToNativeControlCommand(net));
		}

		[Theory]
		[InlineData(ControlCommand.ConfigDialog, VTraceControlCommands.tccConfig)]
		[InlineData(ControlCommand.ConfigurationNetData, VTraceControlCommands.tccPathX)]
		[InlineData(ControlCommand.ConfigurationEnvVar, VTraceControlCommands.tccPath)]
		[InlineData(ControlCommand.EditBackToLastEntry, VTraceControlCommands.tccBack)]
		[InlineData(ControlCommand.LogicalStart, VTraceControlCommands.tccLogStart)]
		public void NetCommandMapsToNativeByMeaning(ControlCommand net, VTraceControlCommands native) {
			Assert.Equal(native, Module1.ToNativeControlCommand(net));
		}

		[Fact]
		public unsafe void CreateTraceControlProxyHoldsTheConfiguration() {
			VTraceExplorerConfiguration conf = default;
			TraceControlProxy* proxy = (TraceControlProxy*)Module1.CreateTraceControlProxy(&conf);
			Assert.True(proxy != null);
			Assert.True(proxy->Configuration == &conf);
			// The StructLayout attribute fixes the size at 48, although the two declared fields
			// alone would need less.
			Assert.Equal(48, Marshal.SizeOf<TraceControlProxy>());
			// Releases the block while conf is still in scope.
			Module1.delete(proxy);
		}

		[Fact]
		public void ClearNativeControlContainerPoolDisposesAndEmptiesThePool() {
			NativeControlContainer first = new NativeControlContainer();
			NativeControlContainer second = new NativeControlContainer();
			NativeControlContainerPoolTrace.Instance.Add(first);
			NativeControlContainerPoolTrace.Instance.Add(second);
			// Both the count and the flags are checked, because emptying the list without
			// disposing would still give a count of zero but leave the flags false.
			Module1.ClearNativeControlContainerPool();
			Assert.Equal(0, NativeControlContainerPoolTrace.Instance.Count);
			Assert.True(first.IsDisposed && second.IsDisposed);
		}
	}
}
