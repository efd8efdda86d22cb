/*
 * Keeps a row of task labels in step with TaskManager, redrawing them each time its taskChanged
 * event fires. Each slot index is shared by the tasks, tasksIcons, tasksEndEffect, tasksParent and
 * flag arrays and by TaskManager's task arrays. A task that reaches zero remaining gets a solved
 * icon and a sweeping particle effect. When the last running effect ends, the slot is cleared and
 * marked finished, and the labels are laid out again so the remaining ones close the gap.
 */
using UnityEngine;
using System.Collections;

namespace TimeManagerEngine
{
	public class TasksPanel : MonoBehaviour
	{
		public tk2dSpriteCollectionData taskIconsAtlas;

		public tk2dTextMesh[] tasks;

		public tk2dBaseSprite[] tasksIcons;

		public ParticleSystem[] tasksEndEffect;

		/// <summary>
		/// This is the position of the first label. offCol is the gap between labels, offRow is the
		/// step down to a new row, and maxPosX is the right edge that forces a wrap.
		/// </summary>
		Vector3 startTaskPos = new Vector3(-720f, 90f, 0);

		Vector3 currTaskPos = Vector3.zero;

		float offCol = 80;

		float offRow = -45;

		float maxPosX = 800;

		Bounds textBoundsPrev = new Bounds();

		Bounds textBoundsCurr = new Bounds();

		GameObject[] tasksParent;

		bool[] isTaskAnimate;

		private bool[] isTaskFinished;

		int taskTotalAmount;

		/// <summary>
		/// The loop counter is a field shared by Start and UpdateTasks.
		/// </summary>
		int i;

		void Start()
		{
            TaskManager.Instance.event_taskChanged += UpdateTasks;

			tasksParent = new GameObject[tasks.Length];
			isTaskFinished = new bool[tasks.Length];
			isTaskAnimate = new bool[tasks.Length]; 
			
			for (i = 0; i < tasks.Length; ++i)
			{
				tasksParent[i] = tasks[i].transform.parent.gameObject;
				isTaskFinished[i] = false;
				isTaskAnimate[i] = false;
			}
		}


        private void UpdateTasks()
        {
            for (i = 0; i < TaskManager.Instance.taskType.Length; ++i)
			{
                if (!isTaskFinished[i] && TaskManager.Instance.taskType[i] != TaskType.NONE)
				{
                    // Remaining equals required minus collected, clamped at zero: with 10 required
                    // and 12 collected it is 0, so the completion branch runs.
                    taskTotalAmount = Mathf.Max(0, TaskManager.Instance.taskAmount[i] - TaskManager.Instance.taskHaveAmount[i]);
					if (taskTotalAmount > 0)
					{
                        tasks[i].text = "^c620F" + LocalizationManager.GetLocalizedString(GameConsts.TaskToString(TaskManager.Instance.taskType[i])) + "^c00DF (" + taskTotalAmount.ToString() + ")";
					}
					else if (!isTaskAnimate[i])
					{
                        tasksIcons[i].SetSprite(taskIconsAtlas, "task_solved");
                        tasks[i].text = "^c440F" + LocalizationManager.GetLocalizedString(GameConsts.TaskToString(TaskManager.Instance.taskType[i])) + " (" + taskTotalAmount.ToString() + ")";
                        // Zeroing the requirement keeps the remaining count at 0 on later events.
                        // The isTaskAnimate flag then stops the effect from starting again.
                        TaskManager.I.taskAmount[i] = 0;
						
						isTaskAnimate[i] = true;
						StartCoroutine(IE_AnimTaskEnd(i));
                        AudioManager.I.PlaySound(AudioClipId.sound_task_completed);
					}

					tasks[i].Commit();
					UpdateTaskPosition(i);
				}
				else
				{
					// A hidden slot adds no column gap when the next label is placed.
					tasksParent[i].SetActive(false);
				}
			}

		}

		/// <summary>
		/// Labels are placed left to right and wrap when they overflow. The loop runs in ascending
		/// order, so slot index-1 is always placed before this one. For example, if the previous
		/// label is at x -720 with width 300, the next starts at -340. If its own width is 1200,
		/// then -340+1200 &gt; 800, so it wraps to x -720 and y 90-45=45.
		/// </summary>
		private void UpdateTaskPosition(int index)
		{
			if (index == 0)
			{
				tasksParent[index].transform.localPosition = startTaskPos;
				return;
			}

			textBoundsPrev = tasks[index - 1].GetEstimatedMeshBoundsForString(tasks[index - 1].text);
			textBoundsCurr = tasks[index].GetEstimatedMeshBoundsForString(tasks[index].text);

			currTaskPos = tasksParent[index - 1].transform.localPosition;
			currTaskPos.x += textBoundsPrev.size.x;
			if (tasksParent[index - 1].activeSelf)
			{
				currTaskPos.x += offCol;
			}

			if (currTaskPos.x + textBoundsCurr.size.x > maxPosX)
			{
				currTaskPos.x = startTaskPos.x;
				currTaskPos.y += offRow;
			}

			tasksParent[index].transform.localPosition = currTaskPos;
		}

		/// <summary>
		/// Moves the effect right across the label's text width and back at 300 units per second of
		/// GUI time, stopping the particles once it returns to the start. The loop runs until the
		/// system stops playing. After that the slot is marked finished and its text is cleared, so
		/// on the next layout it takes no width.
		/// </summary>
		IEnumerator IE_AnimTaskEnd(int index)
		{
			Bounds textBounds = tasks[index].GetEstimatedMeshBoundsForString(tasks[index].text);
			Vector3 startEffectPos = tasks[index].transform.localPosition;
			Vector3 endEffectPos = startEffectPos;
			endEffectPos.x += textBounds.size.x;

			Vector3 effectPos = startEffectPos;
			effectPos.z = tasksEndEffect[index].transform.localPosition.z;
			float moveEffectSpeed = 300;
			float dir = 1.0f;

			tasksEndEffect[index].gameObject.SetActive(true);
			tasksEndEffect[index].Play();
			while (tasksEndEffect[index].isPlaying)
			{
				effectPos.x += dir * moveEffectSpeed * AppTimer.Instance.guiDTime;
				if (dir > 0 && effectPos.x > endEffectPos.x)
				{
					effectPos.x = endEffectPos.x;
					dir *= -1;
				}
				else if (dir < 0 && effectPos.x < startEffectPos.x)
				{
					effectPos.x = startEffectPos.x;
					dir *= -1;
					tasksEndEffect[index].Stop();
				}
				tasksEndEffect[index].transform.localPosition = effectPos;

				yield return 0;
			}

			isTaskFinished[index] = true;
			isTaskAnimate[index] = false;
   
			tasks[index].text = string.Empty;
			tasks[index].Commit();

			// The layout is refreshed only when no other slot is still animating, so labels do not
			// shift under an effect that is still running.
			bool isNeedUpdate = true;
			foreach (var c in isTaskAnimate)
			{
				if (c)
				{
					isNeedUpdate = false;
					break;
				}
			}

			if (isNeedUpdate)
			{
				UpdateTasks();
			}
		}
	}
}
