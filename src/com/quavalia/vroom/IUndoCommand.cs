namespace com.quavalia.vroom
{
	/// <summary>
	/// 可撤销命令
	/// </summary>
	public interface IUndoCommand
	{
		void Undo();

		void Redo();
	}

	/// <summary>
	/// 撤销命令管理器
	/// </summary>
	public interface IUndoCommandManager
	{
	}
}
