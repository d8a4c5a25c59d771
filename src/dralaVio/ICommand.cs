namespace dralaVio
{
	/// <summary>
	/// An editing command of the workshop document (the build in the matrix).
	/// </summary>
	public interface ICommand
	{
		void execute();
	}
}
