/*
 * Runs ladder-match actions one at a time from three queues, drained by a single Execute step.
 * Deduce commands have top priority and run oldest first. Sync-time commands come next: only the
 * newest runs and the rest are dropped. Operation commands run last, oldest first. When nothing
 * runs, Execute reschedules itself every 0.05 seconds through Utils.SetTimeout; after a handler
 * runs, nothing polls until Execute is called again, so each handler is expected to trigger the
 * next step. Stop halts the loop at the next Execute, and Pause keeps polling but runs nothing.
 */
using System;
using System.Collections.Generic;

public class LadderCommand{
	public Action handler{ get; set; }
	public bool poll{ get; set; }
	public LadderCommand(){
		
	}
}

public class LadderCommandManager{
	private List<LadderCommand> _syncTimeCommands;
	private List<LadderCommand> _deduceCommands;
	private List<LadderCommand> _operationCommands;
	private long currentTimeout = 0;
	public bool pauseCommand{ get; set;}
	/// <summary>
	/// Starts true so the constructor's Execute returns at once; Run clears it and starts polling.
	/// </summary>
	private bool flagTerminate = true;

	public LadderCommandManager(){
		_syncTimeCommands = new List<LadderCommand> ();
		_deduceCommands = new List<LadderCommand> ();
		_operationCommands = new List<LadderCommand> ();
		currentTimeout = 0;
		pauseCommand = false;
		flagTerminate = true;
		Execute ();
	}

	public void Run (){
		flagTerminate = false;
		Execute ();
	}

	public void Stop (){
		flagTerminate = true;
	}

	public void Pause (){
		pauseCommand = true;
	}

	public void Resume (){
		pauseCommand = false;
	}

	public void AddSyncTimeCommand(Action hanlder){
		LadderCommand command = new LadderCommand{ handler = hanlder };
		_syncTimeCommands.Add (command);
		// A nonzero timeout means the loop is idle and polling, so calling Execute now runs the
		// new command without waiting for the next tick; while a handler is running,
		// currentTimeout is 0 and the command waits in the queue.
		if (currentTimeout != 0) {
			Execute ();
		}
	}
	public void AddDeduceCommand(Action hanlder){
		LadderCommand command = new LadderCommand{ handler = hanlder };
		_deduceCommands.Add (command);

		if (currentTimeout != 0) {
			Execute ();
		}
	}
	public void AddOperationCommand(Action hanlder, bool poll){
		LadderCommand command = new LadderCommand{ handler = hanlder, poll = poll };
		_operationCommands.Add (command);
		if (currentTimeout != 0) {
			Execute ();
		}
	}
	public void ClearUserOperation(){
		if (_operationCommands == null) {
			return;
		}
		for (int index = _operationCommands.Count - 1; index >= 0; index--) {
			LadderCommand command = _operationCommands [index];
			// Commands added with poll set to true are kept; only non-polled operations are
			// removed. Walking backwards keeps the remaining indices valid during removal.
			if (!command.poll) {
				Log.Debug ("------------->删除玩家的operation command");
				_operationCommands.Remove (command);
			}
		}
	}
	public void Execute (){
		if (flagTerminate) {
			return;
		}
		// Cancels the pending poll so no more than one timeout is scheduled at a time.
		if (currentTimeout != 0) {
			Utils.ClearTimeout (currentTimeout);
			currentTimeout = 0;
		}
		LadderCommand command = null;
		if (!pauseCommand) {
			if (_deduceCommands.Count != 0) {
				command = _deduceCommands [0];
				_deduceCommands.RemoveAt (0);
			} else if (_syncTimeCommands.Count != 0) {
				command = _syncTimeCommands [_syncTimeCommands.Count - 1];
				_syncTimeCommands.Clear ();
			} else if (_operationCommands.Count != 0) {
				command = _operationCommands [0];
				_operationCommands.RemoveAt (0);
			}
		}


		if (command != null) {
			command.handler ();
		} else {
			currentTimeout = Utils.SetTimeout (Execute, 0.05f, true);
		}
	}
}
