using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Analytics;
using System.Collections.Generic;
using System;
using MaterialUI;

/*
*文件说明：VroomUnity DownloadManager类，用于请求、获取web端数据   
*/



namespace com.quavalia.vroom
{
	/// <summary>
	/// 下载管理
	/// </summary>
	public class DownloadManager : Singleton<DownloadManager>
	{
		private static List<Task> _processingTask = new List<Task>();
		private static List<Task> _waitingTask = new List<Task>();

		private bool _isPaused = false;

		[SerializeField]
		private int _downloadThreadsCount = 6;

		public List<Task> WaitingTask { get { return _waitingTask; } }
		public List<Task> ProcessingTask { get { return _processingTask; } }


		public bool IsPaused
		{
			get { return _isPaused; }
			private set { _isPaused = value; }
		}

		public int DownloadThreadsCount
		{
			get { return _downloadThreadsCount; }
			set { _downloadThreadsCount = value; }
		}

		private void Update()
		{
			if(IsPaused) { return; }

			int i = 0;
			// Starts waiting tasks in priority order until the processing count reaches the thread
			// limit; started tasks stay in the waiting list until they finish, so the index skips
			// them.
			while(ProcessingTask.Count < DownloadThreadsCount && i < WaitingTask.Count) {
				Task currentTask = WaitingTask[i];
				++i;
				if(ProcessingTask.Contains(currentTask)) { continue; }
				// The handler is added once, when the task is started; it removes the task from both
				// lists on finish.
				currentTask.onFinished += (value) => {
					WaitingTask.Remove(currentTask);
					ProcessingTask.Remove(currentTask);
					Resources.UnloadUnusedAssets();
				};

				currentTask.Start();
				ProcessingTask.Add(currentTask);
			}
		}

		

		public void Pause()
		{
			foreach(var item in ProcessingTask) {
				item.Pause();
			}

			// Pausing also stops Update from starting new tasks until Unpause.
			IsPaused = true;
		}

		public void Unpause()
		{
			foreach(var item in ProcessingTask) {
				item.Unpause();
			}

			IsPaused = false;
		}

		/// <summary>
		/// Stops running tasks and discards all queued ones; the lists are static, so this affects
		/// every instance.
		/// </summary>
		public void StopAndClean()
		{
			foreach(var item in ProcessingTask) {
				item.Stop();
			}
			WaitingTask.Clear();
			ProcessingTask.Clear();
		}

		//Add a task to download
		public void Download(Task task)
		{
			// A task already waiting or processing is ignored, so calling Download twice with the
			// same task is harmless.
			if(_IsDownloading(task)) { return; }

			_AddTaskToWaitingList(task);
		}

		// Task is in waiting list?
		private bool _IsInWaitingList(Task task)
		{
			foreach(Task item in WaitingTask) {
				if(item == task) { return true; };
			}

			return false;
		}

		// Add a task to waiting list
		private void _AddTaskToWaitingList(Task task)
		{
			if(_IsInWaitingList(task)) { return; }

			// Inserts before the first task of strictly lower priority, so higher priority runs
			// first and equal priorities keep arrival order; e.g. priorities [5,3] plus a 3 gives
			// [5,3,3].
			int i = WaitingTask.FindIndex(x => x.Priority < task.Priority);   //if the priority of one of queues smaller than the task, get its index.
			i = i != -1 ? i : WaitingTask.Count;
			WaitingTask.Insert(i, task);
		}


		// Task is being downloaded?
		private bool _IsDownloading(Task task)
		{
			foreach(Task item in WaitingTask) {
				if(item == task) { return true; }
			}

			return ProcessingTask.Contains(task);
		}
	}
}
