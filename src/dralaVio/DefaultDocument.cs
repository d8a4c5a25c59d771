namespace dralaVio
{
	/// <summary>
	/// Puts the default build into the slot <c>index</c> and saves it. The caller clears the matrix before
	/// and loads the slot after (dralaVio.MenuBar.resetDefaultButtonClick). The default build is free,
	/// as on the first start: its parts are not taken from the inventory.
	/// </summary>
	public class DefaultDocument : ICommand
	{
		private Workshop _workshop;
		private int _index;

		public DefaultDocument(Workshop workshop, int index)
		{
			_workshop = workshop;
			_index = index;
		}

		public void execute()
		{
			Console.trace("DefaultDocument::execute(): slot " + _index + ", matrix count " + _workshop.matrix.count);

			SlotManager.instance.index = _index;
			SlotManager.instance.initDefaults();
			SlotManager.instance.flush();
		}
	}
}
