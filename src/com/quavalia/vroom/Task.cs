/*
 * Wraps an enumerator in _Wrapper, which CoroutineManager runs. Each step advances the routine and
 * yields what the routine yields, or waits a frame while paused. This continues until the routine
 * ends or Stop clears _running, and then onFinished fires.
 */
using System;
using System.Collections;

namespace com.quavalia.vroom
{
	/// <summary>
	/// 下载队列中的协程任务：由 CoroutineManager 运行，可暂停、继续与停止
	/// </summary>
	public class Task
	{
		private IEnumerator _routine;
		private bool _running;
		private bool _paused;
		private bool _stopped;

		/// <summary>
		/// 任务结束时调用一次；参数为 true 表示被 Stop 停止
		/// </summary>
		public event Action<bool> onFinished;

		/// <summary>
		/// 队列优先级，越大越先运行
		/// </summary>
		public int Priority { get; }

		public Task(IEnumerator routine, bool autoStart = true)
		{
			_routine = routine;
			if (autoStart) {
				Start();
			}
		}

		public void Start()
		{
			// Start does nothing while the task is running or after Stop, so one routine is never
			// stepped by two wrappers.
			if (_running || _stopped) {
				return;
			}
			_running = true;
			CoroutineManager.Excute(_Wrapper());
		}

		public void Stop()
		{
			_stopped = true;
			_running = false;
		}

		public void Pause()
		{
			_paused = true;
		}

		public void Unpause()
		{
			_paused = false;
		}

		private IEnumerator _Wrapper()
		{
			while (_running) {
				if (_paused) {
					yield return null;
				} else if (_routine.MoveNext()) {
					yield return _routine.Current;
				} else {
					_running = false;
				}
			}

			if (null != onFinished) {
				onFinished(_stopped);
			}
		}
	}
}
