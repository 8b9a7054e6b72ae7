/*
 * Keeps undo and redo stacks of ICommand objects: pushing a command clears redo history, undo pops
 * a command, reverses it and moves it to the redo stack, and redo does the reverse.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class CommandManager
{
    private Stack<ICommand> _commandStack;
    private Stack<ICommand> _redoStack;

    public int maxStackCount = 1000;

    public CommandManager()
    {
        _commandStack = new Stack<ICommand>();
        _redoStack = new Stack<ICommand>();
    }
    ~CommandManager()
    {
        _commandStack = null;
        _redoStack = null;
    }

    public void Reset()
    {
        _commandStack.Clear();
        _redoStack.Clear();
    }

    public void PushCommand(ICommand command)
    {
        _commandStack.Push(command);
        // A new action makes the redo history invalid, because those commands were undone from a
        // different state.
        _redoStack.Clear();
    }

    public void UndoCommand()
    {
        if (_commandStack.Count == 0)
        {
            return;
        }

        ICommand command = _commandStack.Pop();

        // A null entry is popped and dropped rather than moved to the other stack.
        if (command == null)
            return;

        command.UnDo();

        _redoStack.Push(command);
    }

    public void RedoCommand()
    {
        if (_redoStack.Count == 0)
        {
            return;
        }

        ICommand command = _redoStack.Pop();

        if (command == null)
            return;

        command.Do();

        _commandStack.Push(command);
    }
}
