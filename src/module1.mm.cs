/*
 * Connects managed trace-control code to a native trace layer. It binds the C allocator from libc
 * under the names @new and delete, and translates control commands between the managed
 * ControlCommand enum and the native VTraceControlCommands enum in both directions. It also
 * creates a native trace control proxy and clears a shared container pool. The two translations
 * are not inverses: ten native values map back to managed ones, while far more managed values map
 * forward, and anything unmatched becomes Unknown or tccUnknown. CreateTraceControlProxy pairs
 * @new with ConstructTraceControlProxy and calls delete on the block only when construction
 * throws.
 */
using System.Runtime.InteropServices;
using System.Security;
using CANwNet;
using Vector.CANalyzer.Trace;

namespace Trace_Net {
	internal static partial class Module1 {

		/// <summary>
		/// Binds C malloc; the ulong argument is the byte count, and the result is null when the
		/// allocation fails, so every caller must check it before use.
		/// SuppressUnmanagedCodeSecurity skips the runtime security stack walk on each call.
		/// </summary>
		[SuppressUnmanagedCodeSecurity]
		[DllImport("libc", EntryPoint = "malloc", CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
		internal static extern unsafe void* @new(ulong size);

		[SuppressUnmanagedCodeSecurity]
		[DllImport("libc", EntryPoint = "free", CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
		internal static extern unsafe void delete(void* block);

		/// <summary>
		/// Only ten native commands have managed equivalents; each other value, including
		/// tccTriggerOut and tccClear, becomes Unknown. For example tccMark gives Mark, but
		/// tccFreeze gives Unknown, so Freeze sent through ToNativeControlCommand and back comes
		/// out as Unknown.
		/// </summary>
		internal static ControlCommand ToNetControlCommand(VTraceControlCommands nativeCmd) {
			ControlCommand result;
			switch (nativeCmd)
			{
				case VTraceControlCommands.tccScrollWindow:
					result = ControlCommand.ScrollWindow;
					break;
				case VTraceControlCommands.tccSetWindow:
					result = ControlCommand.SetWindow;
					break;
				case VTraceControlCommands.tccSetStamp:
					result = ControlCommand.SetStamp;
					break;
				case VTraceControlCommands.tccMark:
					result = ControlCommand.Mark;
					break;
				case VTraceControlCommands.tccFilter:
					result = ControlCommand.Filter;
					break;
				// The native name is translated into the managed
				// ConfigDialog_ColumShowMessageLength form, with the spelling "Colum" kept in both
				// enums.
				case VTraceControlCommands.tccConfigDialogColumShowMessageLength:
					result = ControlCommand.ConfigDialog_ColumShowMessageLength;
					break;
				case VTraceControlCommands.tccInsertMarker:
					result = ControlCommand.InsertMarker;
					break;
				case VTraceControlCommands.tccRemoveMarker:
					result = ControlCommand.RemoveMarker;
					break;
				case VTraceControlCommands.tccRemoveAllMarkers:
					result = ControlCommand.RemoveAllMarkers;
					break;
				case VTraceControlCommands.tccShowFilterBar:
					result = ControlCommand.ShowFilterBar;
					break;
				// Catches every native value not listed above, including most values that
				// ToNativeControlCommand can produce.
				default:
					result = ControlCommand.Unknown;
					break;
			}
			return result;
		}

		/// <summary>
		/// Maps managed commands to native ones, mostly by matching names, with a few renamed pairs
		/// noted below; any managed value not listed yields tccUnknown rather than throwing.
		/// </summary>
		internal static VTraceControlCommands ToNativeControlCommand(ControlCommand netCmd) {
			VTraceControlCommands result;
			switch (netCmd)
			{
				// TriggerOut has no case in ToNetControlCommand, so it only travels from managed
				// to native.
				case ControlCommand.TriggerOut:
					result = VTraceControlCommands.tccTriggerOut;
					break;
				case ControlCommand.ScrollWindow:
					result = VTraceControlCommands.tccScrollWindow;
					break;
				case ControlCommand.SetWindow:
					result = VTraceControlCommands.tccSetWindow;
					break;
				case ControlCommand.SetStamp:
					result = VTraceControlCommands.tccSetStamp;
					break;
				case ControlCommand.Mark:
					result = VTraceControlCommands.tccMark;
					break;
				case ControlCommand.OutputDialog:
					result = VTraceControlCommands.tccOutputDialog;
					break;
				case ControlCommand.Statistic:
					result = VTraceControlCommands.tccStatistic;
					break;
				case ControlCommand.Clear:
					result = VTraceControlCommands.tccClear;
					break;
				case ControlCommand.ClearRx:
					result = VTraceControlCommands.tccClearRx;
					break;
				case ControlCommand.Freeze:
					result = VTraceControlCommands.tccFreeze;
					break;
				// The managed name ConfigDialog maps to the shorter native tccConfig.
				case ControlCommand.ConfigDialog:
					result = VTraceControlCommands.tccConfig;
					break;
				case ControlCommand.FilterOff:
					result = VTraceControlCommands.tccFilterOff;
					break;
				// The Logical prefix becomes Log in the native names for both stop and start.
				case ControlCommand.LogicalStop:
					result = VTraceControlCommands.tccLogStop;
					break;
				case ControlCommand.LogicalStart:
					result = VTraceControlCommands.tccLogStart;
					break;
				case ControlCommand.Filter:
					result = VTraceControlCommands.tccFilter;
					break;
				case ControlCommand.ScrollToEnd:
					result = VTraceControlCommands.tccScrollToEnd;
					break;
				case ControlCommand.CopyWindow:
					result = VTraceControlCommands.tccCopyWindow;
					break;
				case ControlCommand.CopyHandle:
					result = VTraceControlCommands.tccCopyHandle;
					break;
				case ControlCommand.CopyAll:
					result = VTraceControlCommands.tccCopyAll;
					break;
				// The three Configuration commands map to native path commands: NetData to
				// tccPathX, EnvVar to tccPath and LocalData to tccPathLocal.
				case ControlCommand.ConfigurationNetData:
					result = VTraceControlCommands.tccPathX;
					break;
				case ControlCommand.ConfigurationEnvVar:
					result = VTraceControlCommands.tccPath;
					break;
				case ControlCommand.ConfigurationLocalData:
					result = VTraceControlCommands.tccPathLocal;
					break;
				// SymbolicNames maps to tccAlias, with no matching name in the native enum.
				case ControlCommand.SymbolicNames:
					result = VTraceControlCommands.tccAlias;
					break;
				// LayoutDialog maps to tccLayout, not to any of the SaveLayout, LoadLayout or
				// ResetLayout commands further down.
				case ControlCommand.LayoutDialog:
					result = VTraceControlCommands.tccLayout;
					break;
				case ControlCommand.ConfigDialog_ColumShowTimestamp:
					result = VTraceControlCommands.tccConfigDialogColumShowTimestamp;
					break;
				case ControlCommand.ConfigDialog_ColumShowSymbolicName:
					result = VTraceControlCommands.tccConfigDialogColumShowSymbolicName;
					break;
				case ControlCommand.ConfigDialog_ColumShowRawId:
					result = VTraceControlCommands.tccConfigDialogColumShowRawId;
					break;
				case ControlCommand.ConfigDialog_ColumShowMsgType:
					result = VTraceControlCommands.tccConfigDialogColumShowMsgType;
					break;
				case ControlCommand.ConfigDialog_ColumShowDataLength:
					result = VTraceControlCommands.tccConfigDialogColumShowDataLength;
					break;
				case ControlCommand.ConfigDialog_ColumShowData:
					result = VTraceControlCommands.tccConfigDialogColumShowData;
					break;
				case ControlCommand.ConfigDialog_ColumShowComment:
					result = VTraceControlCommands.tccConfigDialogColumShowComment;
					break;
				case ControlCommand.ConfigDialog_ColumShowEvent:
					result = VTraceControlCommands.tccConfigDialogColumShowEvent;
					break;
				case ControlCommand.ConfigDialog_ColumShowDirection:
					result = VTraceControlCommands.tccConfigDialogColumShowDirection;
					break;
				// This is one of the few pairs that also appears in ToNetControlCommand, so it
				// round-trips unchanged.
				case ControlCommand.ConfigDialog_ColumShowMessageLength:
					result = VTraceControlCommands.tccConfigDialogColumShowMessageLength;
					break;
				case ControlCommand.ConfigDialog_ColumShowBitrate:
					result = VTraceControlCommands.tccConfigDialogColumShowBitrate;
					break;
				case ControlCommand.ConfigDialog_ColumShowID:
					result = VTraceControlCommands.tccConfigDialogColumShowID;
					break;
				case ControlCommand.OneTimeModeCountSelectedMeasurement:
					result = VTraceControlCommands.tccOneTimeModeCountSelectedMeasurement;
					break;
				case ControlCommand.OneTimeModeDisplaySelectedMeasurement:
					result = VTraceControlCommands.tccOneTimeModeDisplaySelectedMeasurement;
					break;
				case ControlCommand.ContinuousModeCountSelectedMeasurement:
					result = VTraceControlCommands.tccContinuousModeCountSelectedMeasurement;
					break;
				case ControlCommand.ContinuousModeDisplaySelectedMeasurement:
					result = VTraceControlCommands.tccContinuousModeDisplaySelectedMeasurement;
					break;
				case ControlCommand.DisplayGraphicsBargraph:
					result = VTraceControlCommands.tccDisplayGraphicsBargraph;
					break;
				case ControlCommand.DisplayGraphicsTable:
					result = VTraceControlCommands.tccDisplayGraphicsTable;
					break;
				case ControlCommand.EditCopy:
					result = VTraceControlCommands.tccEditCopy;
					break;
				case ControlCommand.SortAscending:
					result = VTraceControlCommands.tccSortAscending;
					break;
				case ControlCommand.SortDescending:
					result = VTraceControlCommands.tccSortDescending;
					break;
				case ControlCommand.SortByFrameCounter:
					result = VTraceControlCommands.tccSortByFrameCounter;
					break;
				case ControlCommand.HideColumnFrameCounter:
					result = VTraceControlCommands.tccHideColumnFrameCounter;
					break;
				case ControlCommand.AggregateDataRow:
					result = VTraceControlCommands.tccAggregateDataRow;
					break;
				case ControlCommand.DeselectAll:
					result = VTraceControlCommands.tccDeselectAll;
					break;
				case ControlCommand.ToggleSelection:
					result = VTraceControlCommands.tccToggleSelection;
					break;
				// EditBackToLastEntry maps to the native tccBack.
				case ControlCommand.EditBackToLastEntry:
					result = VTraceControlCommands.tccBack;
					break;
				case ControlCommand.Print:
					result = VTraceControlCommands.tccPrint;
					break;
				case ControlCommand.PrintPreview:
					result = VTraceControlCommands.tccPrintPreview;
					break;
				case ControlCommand.ExportGrid:
					result = VTraceControlCommands.tccExportGrid;
					break;
				case ControlCommand.Next:
					result = VTraceControlCommands.tccNext;
					break;
				case ControlCommand.NextPage:
					result = VTraceControlCommands.tccNextPage;
					break;
				case ControlCommand.NextRow:
					result = VTraceControlCommands.tccNextRow;
					break;
				case ControlCommand.Previous:
					result = VTraceControlCommands.tccPrevious;
					break;
				case ControlCommand.PreviousPage:
					result = VTraceControlCommands.tccPreviousPage;
					break;
				case ControlCommand.PreviousRow:
					result = VTraceControlCommands.tccPreviousRow;
					break;
				case ControlCommand.FilterConfigureDialog:
					result = VTraceControlCommands.tccFilterConfigureDialog;
					break;
				case ControlCommand.SetComment:
					result = VTraceControlCommands.tccSetComment;
					break;
				case ControlCommand.ShowComment:
					result = VTraceControlCommands.tccShowComment;
					break;
				case ControlCommand.HideComment:
					result = VTraceControlCommands.tccHideComment;
					break;
				case ControlCommand.ExpandAll:
					result = VTraceControlCommands.tccExpandAll;
					break;
				case ControlCommand.CollapseAll:
					result = VTraceControlCommands.tccCollapseAll;
					break;
				case ControlCommand.Find:
					result = VTraceControlCommands.tccFind;
					break;
				case ControlCommand.FindNext:
					result = VTraceControlCommands.tccFindNext;
					break;
				case ControlCommand.FindPrevious:
					result = VTraceControlCommands.tccFindPrevious;
					break;
				case ControlCommand.GoToTime:
					result = VTraceControlCommands.tccGoToTime;
					break;
				case ControlCommand.ToggleDetailView:
					result = VTraceControlCommands.tccToggleDetailView;
					break;
				case ControlCommand.NextMarker:
					result = VTraceControlCommands.tccNextMarker;
					break;
				case ControlCommand.PreviousMarker:
					result = VTraceControlCommands.tccPreviousMarker;
					break;
				case ControlCommand.SelectAll:
					result = VTraceControlCommands.tccSelectAll;
					break;
				// ShowFilterBar round-trips through both methods, but HideFilterBar below has no
				// reverse case and comes back as Unknown.
				case ControlCommand.ShowFilterBar:
					result = VTraceControlCommands.tccShowFilterBar;
					break;
				case ControlCommand.HideFilterBar:
					result = VTraceControlCommands.tccHideFilterBar;
					break;
				case ControlCommand.ToggleChronologicalView:
					result = VTraceControlCommands.tccToggleChronologicalView;
					break;
				case ControlCommand.FixedPosition:
					result = VTraceControlCommands.tccFixedPosition;
					break;
				case ControlCommand.ShowStatusBar:
					result = VTraceControlCommands.tccShowStatusBar;
					break;
				case ControlCommand.HideStatusBar:
					result = VTraceControlCommands.tccHideStatusBar;
					break;
				case ControlCommand.SaveLayout:
					result = VTraceControlCommands.tccSaveLayout;
					break;
				case ControlCommand.LoadLayout:
					result = VTraceControlCommands.tccLoadLayout;
					break;
				case ControlCommand.ResetLayout:
					result = VTraceControlCommands.tccResetLayout;
					break;
				case ControlCommand.ExportSelection:
					result = VTraceControlCommands.tccExportSelection;
					break;
				case ControlCommand.ExportAll:
					result = VTraceControlCommands.tccExportAll;
					break;
				case ControlCommand.ShowDetails:
					result = VTraceControlCommands.tccShowDetails;
					break;
				case ControlCommand.HideDetails:
					result = VTraceControlCommands.tccHideDetails;
					break;
				case ControlCommand.ZoomIn:
					result = VTraceControlCommands.tccZoomIn;
					break;
				case ControlCommand.ZoomOut:
					result = VTraceControlCommands.tccZoomOut;
					break;
				case ControlCommand.ShowToolbar:
					result = VTraceControlCommands.tccShowToolbar;
					break;
				case ControlCommand.HideToolbar:
					result = VTraceControlCommands.tccHideToolbar;
					break;
				case ControlCommand.OpenSymbolExplorer:
					result = VTraceControlCommands.tccOpenSymbolExplorer;
					break;
				case ControlCommand.ShowPredefinedFilters:
					result = VTraceControlCommands.tccShowPredefinedFilters;
					break;
				case ControlCommand.ClearPredefinedFilters:
					result = VTraceControlCommands.tccClearPredefinedFilters;
					break;
				// Unlisted managed values land here, including Unknown itself and InsertMarker,
				// RemoveMarker and RemoveAllMarkers, which ToNetControlCommand produces but which
				// have no case in this switch.
				default:
					result = VTraceControlCommands.tccUnknown;
					break;
			}
			return result;
		}

		/// <summary>
		/// Returns an unmanaged proxy pointer that the caller owns; it is null when malloc fails,
		/// and the block must eventually be released through delete.
		/// </summary>
		internal static unsafe ITraceControlProxy* CreateTraceControlProxy(VTraceExplorerConfiguration* guiConf) {
			// Requests a fixed 48-byte block from malloc; ConstructTraceControlProxy then builds
			// the proxy in place inside this memory.
			TraceControlProxy* memory = (TraceControlProxy*)@new(48ul);
			TraceControlProxy* proxy = null;
			// Uses a completion flag with finally instead of a catch, so any exception from
			// construction propagates unchanged after cleanup.
			bool constructed = false;
			try {
				// When malloc returned null, construction is skipped and proxy stays null; the
				// flag is still set, so delete is not called on null.
				if (memory != null) {
					proxy = ConstructTraceControlProxy(memory, guiConf);
				}
				// Reached only after ConstructTraceControlProxy returns normally; if it throws,
				// the flag stays false and the finally block frees the block.
				constructed = true;
			} finally {
				if (!constructed) {
					delete(memory);
				}
			}
			// Reinterprets the concrete proxy pointer as the interface pointer with no conversion,
			// so a null proxy becomes a null result.
			return (ITraceControlProxy*)proxy;
		}

		/// <summary>
		/// Clears the single shared Instance of NativeControlContainerPoolTrace, affecting every
		/// user of that pool.
		/// </summary>
		internal static void ClearNativeControlContainerPool() {
			NativeControlContainerPoolTrace.Instance.Clear();
		}
	}
}
