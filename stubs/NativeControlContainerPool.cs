// Stand-in for the host framework's pool of hosted native control containers.
using System;
using System.Collections.Generic;

namespace Vector.CANalyzer.Framework {
	/// <summary>
	/// A hosted native control that the pool keeps for reuse.
	/// </summary>
	public class NativeControlContainer : IDisposable {
		public bool IsDisposed { get; private set; }

		public void Dispose() {
			IsDisposed = true;
		}
	}

	/// <summary>
	/// Holds native control containers; the host adds them as windows close.
	/// </summary>
	public class NativeControlContainerPool {
		private readonly List<NativeControlContainer> containers = new List<NativeControlContainer>();

		public int Count => containers.Count;

		public void Add(NativeControlContainer container) {
			containers.Add(container);
		}

		/// <summary>
		/// Disposes every container in the pool and empties it.
		/// </summary>
		public void Clear() {
			foreach (NativeControlContainer container in containers) {
				container.Dispose();
			}
			containers.Clear();
		}
	}
}
