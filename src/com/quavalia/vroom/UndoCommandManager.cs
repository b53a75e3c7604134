/*
 * Keeps an undo list and a redo list of commands; the newest entry is at the end of each list.
 * Recording a command clears the redo list and drops the oldest undo entry once the limit of 10 is
 * reached. Undo and Redo run the command before moving it to the other list. After every change
 * the two events report whether each list still has entries, the redo event first and then the
 * undo event.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace com.quavalia.vroom
{
    // 撤销协调命令管理器.
    public class UndoCommandManager : Singleton<UndoCommandManager>, IUndoCommandManager
    {
        // 撤销列表.
        List<IUndoCommand> _undoList = new List<IUndoCommand>();
        // 重做列表.
        List<IUndoCommand> _redoList = new List<IUndoCommand>();
        // 撤销步数.
        int _undoCount = -1;

        // 撤销状态改变.
        public event System.Action<bool> onUndoStateChanged;
        // 重做状态改变.
        public event System.Action<bool> onRedoStateChanged;

        public UndoCommandManager()
        {
            // The constructor sets the limit to 10. The check in RecordCommand treats -1 as no
            // limit.
            _undoCount = 10;
        }

        // 清空撤销重做命令.
        public void Clear()
        {
            _undoList.Clear();
            _redoList.Clear();

            if (onRedoStateChanged != null)
            {
                onRedoStateChanged(_redoList.Count > 0);
            }

            if (onUndoStateChanged != null)
            {
                onUndoStateChanged(_undoList.Count > 0);
            }

            Resources.UnloadUnusedAssets();
        }

        // 记录一条可撤销命令.
        public void RecordCommand(IUndoCommand command)
        {
            if (command == null)
            {
                return;
            }

            // With 10 entries already stored, recording an 11th removes the entry at index 0, so
            // the list stays at 10.
            if (_undoCount != -1 && _undoList.Count >= _undoCount)
            {
                _undoList.RemoveAt(0);

                // The dropped command's assets are released and a full garbage collection is
                // forced at once.
                Resources.UnloadUnusedAssets();
                System.GC.Collect();
            }

            _undoList.Add(command);
            // A new command makes every redo entry invalid, so the redo list is emptied.
            _redoList.Clear();

            if (onRedoStateChanged != null)
            {
                onRedoStateChanged(_redoList.Count > 0);
            }

            if (onUndoStateChanged != null)
            {
                onUndoStateChanged(_undoList.Count > 0);
            }
        }

        // 撤销.
        public void Undo()
        {
            if (_undoList.Count < 1)
            {
                return;
            }

            // The most recently recorded command is the last element.
            IUndoCommand command = _undoList[_undoList.Count - 1];
            // A null top entry blocks Undo for good, because it is never removed.
            if (command == null)
            {
                return;
            }

            // The command runs before the lists change, so if Undo throws, the command stays on
            // the undo list.
            command.Undo();

            _undoList.Remove(command);
            _redoList.Add(command);

            if (onRedoStateChanged != null)
            {
                onRedoStateChanged(_redoList.Count > 0);
            }

            if (onUndoStateChanged != null)
            {
                onUndoStateChanged(_undoList.Count > 0);
            }

            // Unused assets are released after each step, because undone state can leave textures
            // behind.
            Resources.UnloadUnusedAssets();
        }

        // 重做.
        public void Redo()
        {
            if (_redoList.Count < 1)
            {
                return;
            }

            IUndoCommand command = _redoList[_redoList.Count - 1];
            if (command == null)
            {
                return;
            }

            // Redo runs the command before moving it, just as Undo does, so if Redo throws, the
            // command stays on the redo list.
            command.Redo();

            _redoList.Remove(command);
            _undoList.Add(command);

            if (onRedoStateChanged != null)
            {
                onRedoStateChanged(_redoList.Count > 0);
            }

            if (onUndoStateChanged != null)
            {
                onUndoStateChanged(_undoList.Count > 0);
            }

            Resources.UnloadUnusedAssets();
        }
    }
}
