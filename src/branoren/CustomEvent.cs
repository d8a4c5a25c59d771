namespace branoren
{
	/// <summary>
	/// An AS3-style event: its type, optional data, and the object that dispatched it
	/// (set by the dispatcher: a MonoBehaviourDispatcher, a Timer, ...).
	/// </summary>
	public class CustomEvent
	{
		public string type;
		public object data;
		public object target;

		public CustomEvent(string type, object data = null)
		{
			this.type = type;
			this.data = data;
		}
	}
}
