/*
 * Base for components that destroy an object through a subclass coroutine. StartDestroying runs
 * DoStartDestroying only while the state is Idle, moving it to Started. Any later call, or a call
 * after AbortDestroying, returns null. AbortDestroying only records the state.
 */
using UnityEngine;

namespace Cynevik {
	public abstract class Destroyer : MonoBehaviour {
		public enum State {
			Idle,
			Started,
			Aborted
		}

		public enum Trigger {
			ItemPickedUp,
			ItemExpired,
			ItemUsed
		}

		public Trigger trigger;
		public float delay;
		public float duration;

		protected State _state;

		public State state {
			get { return _state; }
		}

		public Coroutine StartDestroying() {
			if (_state == State.Idle) {
				_state = State.Started;
				return DoStartDestroying();
			}
			return null;
		}

		public void AbortDestroying() {
			_state = State.Aborted;
		}

		// Abstract methods

		protected abstract Coroutine DoStartDestroying();
	}
}
