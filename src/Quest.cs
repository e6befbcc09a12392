/*
 * Holds a quest's ordered task list and its state (None, Active, Complete), and feeds game events
 * to the tasks. NotifyEvent runs three steps in a fixed order: complete the matching active tasks,
 * let every task mark itself as early completed, then activate the tasks whose activation
 * condition matches. If the quest panel does not exist yet, the same steps are deferred to a
 * coroutine on JobMaker that waits for it. Activate starts only the first task, Complete promotes
 * an active quest once all tasks are complete, and Reset returns everything to None. Activation
 * and reset are sent to WorldSync except for the "Tutorial" quest.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

public class Quest
{

	public enum State
	{
		None,
		Active,
		Complete,
	}
	/// <summary>
	/// Order matters, because Activate starts element 0. The list is null until the tasks setter
	/// assigns it.
	/// </summary>
	private List<Task> m_Tasks;

	public List<Task> tasks
	{
		get
		{
			return m_Tasks;
		}
		set
		{
			m_Tasks = value;
		}

	}

	private List<Task> m_ActivatedTasks;

	public List<Task> activatedTasks
	{
		get
		{
			// Each read builds a fresh filtered list and overwrites the backing field, so a list
			// assigned through the setter is replaced on the next read.
			m_ActivatedTasks = m_Tasks.FindAll( task => task.state == Task.State.Active );
			return m_ActivatedTasks;
		}
		set
		{
			m_ActivatedTasks = value;
		}
	}

	private List<Task> m_CompletedTasks;

	public List<Task> completedTasks
	{
		get
		{
			m_CompletedTasks = m_Tasks.FindAll( task => task.state == Task.State.Complete );
			return m_CompletedTasks;
		}
		set
		{
			m_CompletedTasks = value;
		}
	}

	private State m_State;

	public State state
	{
		get
		{
			return m_State;
		}
		set
		{
			m_State = value;
		}
	}

	private string m_Id;

	public string id
	{
		get
		{
			return m_Id;
		}
		set
		{
			m_Id = value;
		}
	}

	private bool m_Priority;

	public bool priority
	{
		get
		{
			return m_Priority;
		}
		set
		{
			m_Priority = value;
		}
	}

	private bool m_Secondary;

	public bool secondary
	{
		get
		{
			return m_Secondary;
		}
		set
		{
			m_Secondary = value;
		}
	}

	public void NotifyEvent( TaskDependency.DependencyType type, string value, bool init = false, bool outside = false)
	{

		// The "Tutorial" quest always treats events as outside, and that flag reaches both the
		// completion check and the early marking.
		outside = outside || id == "Tutorial";

		if( QuestPanelUI.Instance == null)
		{
			// The deferred run does not carry init, so its completions and activations use the
			// default false.
			JobMaker.jobMaker.StartCoroutine( questPanelInit(type, value, outside));
			return;
		}

		// Completion runs before activation, so a task activated by this event cannot be completed
		// by the same event. Early marks set in the next step are consumed by CompleteTasks on a
		// later event.
		CompleteTasks( type, value, init, outside);

		MarkedEarlyTasks( type, value, outside);

		ActivateTasks( type, value, init );

	}



	IEnumerator questPanelInit(TaskDependency.DependencyType type, string value, bool outside)
	{
		while( QuestPanelUI.Instance == null)
		{
			yield return null;
		}

		CompleteTasks(type, value, outside: outside);

		MarkedEarlyTasks(type, value, outside);

		ActivateTasks(type, value);

	}

	void MarkedEarlyTasks( TaskDependency.DependencyType type, string value, bool outside)
	{
		foreach( var t in m_Tasks)
		{
			t.MarkedAsEarlyCompleted(type, value, outside);
		}
	}

	private void ActivateTasks( TaskDependency.DependencyType type, string value, bool init = false )
	{
		List<Task> actTasks = m_Tasks.FindAll( task => task.CanBeActivated( type, value ));

		// A timer of exactly 0 activates at once. A positive timer goes through
		// LateActivationAndCompletion instead.
		List<Task> timeTasks = actTasks.FindAll( task => task.timer == 0 );
		foreach( Task t in timeTasks )
		{
			t.Activate( init );
		}

		List<Task> coroTasks = actTasks.FindAll( task => task.timer > 0 && task.timerLapsed == false);
		foreach( Task t in coroTasks )
		{
			// The flag is set before the delayed start, so a repeated event cannot start a second
			// delayed activation for the same task.
			t.timerLapsed = true;
			t.LateActivationAndCompletion( type, value );
		}
	}

	private void CompleteTasks( TaskDependency.DependencyType type, string value, bool init = false, bool outside = false )
	{
		var activeTasks = m_Tasks.FindAll( task => task.state == Task.State.Active );

		var early = activeTasks.FindAll(task=>task.isEarlyCompleted);
		foreach (var t in early)
		{
			t.isEarlyCompleted = false;
			t.CompleteWithoutCheckin(init: init);
		}

		// Re-read so that the TryComplete pass sees only tasks still active after the early
		// completions.
		activeTasks = m_Tasks.FindAll( task => task.state == Task.State.Active );

		// TryComplete runs inside the predicate, so every active task is tested before any of them
		// is completed.
		List<Task> comTasks = activeTasks.FindAll( task => task.TryComplete( type, value, outside ));
		foreach( Task t in comTasks )
		{
			t.CompleteWithoutCheckin( init: init );
		}
	}

	public void Complete()
	{
		// For example, with two of three tasks complete, the quest stays Active.
		if( state == State.Active && IsComplete() )
		{
			state = State.Complete;
		}
	}

	public void Reset( bool sync = true, uint senderId = 0, bool quiet = false)
	{
		state = State.None;

		foreach( Task task in this.tasks )
		{
			task.Reset();
			// The panel lets the task go, so it shows again when the quest restarts.
			if( QuestPanelUI.Instance != null )
				QuestPanelUI.Instance.TaskDone( task, true );
		}

		if( sync && id != "Tutorial")
		{
			WorldSync.QuestReset( id );
		}
	}

	public bool Activate( bool sync = true, uint senderId = 0, bool quiet = false)
	{
		if( state == State.None )
		{
			state = State.Active;

			// Requires at least one task.
			tasks[0].Activate(false);

			if( !quiet )
				("Interface:NewQuest".T() + ": " + ("Quest:"+id+"_title").T().ToUpper()).ToChat();

			if( sync )
			{
				if(id != "Tutorial")
					WorldSync.QuestActivate( id );

				return true;
			}
			
			// Reached only when sync is false. The sender's name is looked up in allTransports by
			// senderId, and false is returned even though the quest did start.
			QuestPanelUI.Instance.ShowNewQuestNotification(this, MultiplayerManager.instance.allTransports[senderId].thisPlayerName);

			return false;
		}

		return false;
	}

	public bool IsComplete()
	{
		// Counts the complete tasks against the total. With 3 of 3 complete it returns true, and
		// an empty task list also gives true (0 == 0).
		List<Task> tasks = m_Tasks.FindAll( task => task.state == Task.State.Complete );
		if( m_Tasks.Count == tasks.Count )
			return true;
		return false;
	}

	public void CompleteAllTasks()
	{
		foreach( Task task in m_Tasks )
		{
			if( task.state != Task.State.Complete )
			{
				task.CompleteWithoutCheckin( init: false);
			}
		}
	}

	/// <summary>
	/// Completes every active task whose Id differs from p_Id and rescans after each completion. It
	/// returns once no active task with a different Id is left.
	/// </summary>
	public void SkipTasksToTask( string p_Id )
	{
		List<Task> activeTasks = m_Tasks.FindAll( task => task.state == Task.State.Active );

		for( int i = 0; i < activeTasks.Count; ++i )
		{
			if( activeTasks[i].Id != p_Id )
            {
				Debug.Log("skip task to task");
				activeTasks[i].CompleteWithoutCheckin(init: false);
				SkipTasksToTask( p_Id );
			}
		}
	}

	public Task GetTaskById( string p_Id )
	{
		// Returns the first task with a matching Id, or null.
		Task task = m_Tasks.Find( t => t.Id == p_Id );
		if( task != null )
			return task;
		
		return null;
	}
}
