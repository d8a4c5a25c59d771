namespace dralaVio
{
	/// <summary>
	/// Empties the build: every part goes back to the inventory and the empty build is saved to the current slot.
	/// </summary>
	public class ResetDocument : ICommand
	{
		private Workshop _workshop;

		public ResetDocument(Workshop workshop)
		{
			_workshop = workshop;
		}

		public void execute()
		{
			Console.trace("ResetDocument::execute()");

			// Matrix.clear returns each part to SpareManager.
			_workshop.matrix.clear();
			_workshop.saveDocument();
			_workshop.menu.invalidatePalettes();
		}
	}
}
